using UnityEngine;

public class FireBorderController : CharacterController 
{
    private static FireBorderController instance = null;
    public static FireBorderController Instance 
    {
        get 
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(FireBorderController)) as FireBorderController;
            }
            return instance;
        }
    }
    /// <summary>
    /// Runs every physics step while a collider stays inside, so damage is dealt per step to that
    /// collider's GameEntity, shown one unit above it. A collider without one takes nothing.
    /// </summary>
    private void OnTriggerStay(Collider other) 
    {
        target = other.gameObject.GetComponent<GameEntity>();
        if (target == null)
            return;
        // The cast truncates: damage 2.7 deals 2.
        target.TakeDamage((int)damage);
        PlayerTakeDamageDesc desc = new PlayerTakeDamageDesc(target.Transfrom.position + Vector3.up, Vector3.forward, target);
        EventsManager.Fire(EGameEvent.OnPlayerTakeDamage, desc);
    }

    GameEntity target;
    private void OnTriggerEnter(Collider other)
    {
        // Only the first GameEntity to enter is kept until a collider stays; OnTriggerStay takes
        // the staying one's.
        if (target == null)
        {
            target = other.gameObject.GetComponent<GameEntity>();
        }
    }

    [SerializeField]
    protected float damage;
    [SerializeField]
    protected Transform highPerformanceDeviceGroup;
    [SerializeField]
    protected Transform weakDeviceGroup;

    /// <summary>
    /// Either call leaves exactly one of the two visual groups active.
    /// </summary>
    public void SetupWeakDeviceSettings()
    {
        NGUITools.SetActive(highPerformanceDeviceGroup.gameObject, false);
        NGUITools.SetActive(weakDeviceGroup.gameObject, true);
    }

    public void SetupHighPerformanceDeviceSettings()
    {
        NGUITools.SetActive(weakDeviceGroup.gameObject, false);
        NGUITools.SetActive(highPerformanceDeviceGroup.gameObject, true);
    }
}
