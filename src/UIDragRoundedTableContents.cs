/*
 * Forwards NGUI press and drag events to a UIRoundedTableController, found among the parents at
 * Start when none is assigned.
 */
using UnityEngine;

public class UIDragRoundedTableContents : MonoBehaviour
{
	public UIRoundedTableController draggableTable;
	void Start ()
	{
		if (draggableTable == null)
		{
			draggableTable = NGUITools.FindInParents<UIRoundedTableController> (gameObject);
		}
	}
	
	void OnPress (bool pressed)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggableTable != null)
		{
			draggableTable.Press (pressed);
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && draggableTable != null)
		{
			// The drag delta is not passed on.
			draggableTable.Drag ();
		}
	}
}
