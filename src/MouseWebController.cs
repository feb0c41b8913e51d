/*
 * Gives mouse coordinates relative to screen centre, clamped to half the screen; width 800 makes x
 * 1000 map to 400 and x 100 to -300.
 */
using UnityEngine;

public class MouseWebController  {
	public static Vector3 GetMousePositionByScreen()
	{
		float wx=Screen.width/2;
		float wy=Screen.height/2;
		Vector3 vm=Input.mousePosition;
		float mx=vm.x;
		if (mx<0) mx=-wx;
		else if (mx>Screen.width) mx=wx;
		else mx-=wx;	
		
		float my=vm.y;
		if (my<0) my=-wy;
		else if (my>Screen.height) my=wy;
		else my-=wy;
		
		return new Vector3(mx,my,0f);
	}
	
	public static bool CanAttack()
	{
		return Input.GetKey (KeyCode.Space) || Input.GetMouseButton (0);
	}
}
