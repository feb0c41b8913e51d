/*
 * Base for game objects: Unity's Awake, Start, Update, FixedUpdate and OnDestroy forward to
 * virtual Do hooks, so subclasses override the hooks instead. Start subscribes event listeners and
 * OnDestroy unsubscribes them. RemoveFromGame returns the entity to its pool or destroys it.
 */
using UnityEngine;

public class GameEntity : MonoBehaviour
{
    public GameEntityStack poolOnDeath;
    
    private Transform cachedTransform;
	private Collider cachedCollider;
    
    [SerializeField]
    private string _name = GameConstants.DEFAULT_NAME;
	public Transform Transfrom
	{
        get {
            // Caching is skipped once the object is destroyed, and whatever was cached before is
            // returned.
            if(this && !cachedTransform)
                cachedTransform = transform;
			
			return cachedTransform;        
        }
	}
	
	protected Collider CachedCollider {
		get {
			if(!cachedCollider)
				cachedCollider = GetComponent<Collider>();
			
			return cachedCollider;
		}
	}
    
    public string Name
    {
        get { return _name; }
    }
    
#region Unity_Base_Methods
    
    void Awake ()
	{
        DoAwake();
	}
    
    protected virtual void DoAwake()
    {
    }

    void Start ()
	{
        DoStart();
	}
    
    /// <summary>
    /// Overrides must call this base version, or event listeners are never set up; DoDestroy
    /// likewise removes them.
    /// </summary>
    protected virtual void DoStart()
    {
        SetupAllEventsListeners();
    }
    
    void Update ()
	{
        DoUpdate();
	}   
    
    protected virtual void DoUpdate()
    {
    }

    void FixedUpdate()
    {
        DoFixedUpdate();
    }
    
    protected virtual void DoFixedUpdate()
    {
    }

    void OnDestroy()
    {
        DoDestroy();
    }
    
    protected virtual void DoDestroy()
    {
        RemoveAllEventsListeners();
    }
    
#endregion
    
    public virtual Vector3 GetPosition()
    {
        return Transfrom.position;
    }
    
    protected virtual void SetupAllEventsListeners()
    {       
    }
    
    protected virtual void RemoveAllEventsListeners()
    {
    }
    
    public virtual void TakeDamage(int damage)
    {
    }
    
    public virtual void InitFromPrototype(GameEntity other)
    {
    }

    public virtual void RemoveFromGame(){
        // Pooled entities are handed to poolOnDeath instead of being destroyed, so OnDestroy and
        // its listener removal do not run for them.
        if (poolOnDeath != null) { 
            poolOnDeath.Push(this);
        } else {
            Destroy(this.gameObject);
        }
    }
}
