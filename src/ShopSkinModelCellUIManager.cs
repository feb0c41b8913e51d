/*
 * Shows one skin model in a shop cell and reports clicks on it. Setup stores the skin id, loads
 * that skin's prefab and attaches it under the model parent with a reset local transform. It then
 * puts the skin controller into shop state. OnSkinClick passes the stored id to every subscribed
 * delegate.
 */
using UnityEngine;

public class ShopSkinModelCellUIManager : MonoBehaviour
{
    [SerializeField]
    protected Transform modelGroupTransform;

    [SerializeField]
    protected Transform modelParentTransform;

    /// <summary>
    /// Stays -1 until Setup runs, so a click before then reports -1.
    /// </summary>
    private int skinId = -1;

    private PlayerSkinController playerCharacterController;

    public delegate void OnSkinClicked(int skinId);
    public OnSkinClicked onSkinClickedDelegates;

    public Transform ModelGroupTransform
    {
        get
        {
            return modelGroupTransform;
        }
    }

    public PlayerSkinController PlayerCharacterController
    {
        get
        {
            return playerCharacterController;
        }
    }

    public void Setup(int skinId)
    {
        this.skinId = skinId;
        // The skin id is used as an index into the list of all skins, so it must be within that
        // list's range.
        GameObject playerResource = ResourcesManager.Load(PlayerData.Instance.AllSkinsIds[skinId].GetPrefabPath()) as GameObject;
        GameObject playerGameObject = Instantiate(playerResource);

        Transform playerTransform = playerGameObject.transform;
        // The local position, rotation and scale are reset after parenting so the model sits
        // exactly at the parent's origin.
        playerTransform.parent = modelParentTransform;
        playerTransform.localPosition = Vector3.zero;
        playerTransform.localEulerAngles = Vector3.zero;
        playerTransform.localScale = Vector3.one;

        playerCharacterController = playerGameObject.GetComponent<PlayerSkinController>();
        playerCharacterController.SetupShopState();
    }

    void OnSkinClick()
    {
        if (onSkinClickedDelegates != null)
            onSkinClickedDelegates(skinId);
    }
}
