/*
 * Keeps an orthographic camera following a GameEntity from a fixed angle. Each LateUpdate it aims
 * at a point ahead of the target, places the camera along a rotated offset, smooth-damps the move
 * and clamps it into constraitBound, while stepping the orthographic size toward a requested zoom.
 * MoveBoundsForward slides that bound and an instantiated border object forward together, so the
 * camera's allowed area advances. Spawn points are found by raycasting viewport corners onto the
 * "Terrain" layer into the public static spawnPointsFromCamera, then shifted by each camera move.
 * The target's viewport position also steers the start point of a Moments.Recorder capture area.
 */
using UnityEngine;


public class GameCameraController : MonoBehaviour
{
    [SerializeField] protected Transform borderTransform;
    
    [SerializeField]  protected Camera mCamera;
    
    [SerializeField]  protected float cameraSize = 10;
    [SerializeField]  protected MapCameraEulerAngles cameraEulerAngles = new MapCameraEulerAngles();
    [SerializeField]  protected float cameraMoveDampTime = 0.15f;
    
    [SerializeField]  protected GameEntity target;
    [SerializeField]  protected float forwardPlayerDistance = 5;
    
    /// <summary>
    /// Allowed region for the camera position: UpdateCamera clamps every new position into it, and
    /// MoveBoundsForward shifts its center.
    /// </summary>
    [SerializeField]  protected Bounds constraitBound = new Bounds();
    [SerializeField]  protected Vector2 borderOffset = Vector2.one * 40f;
    [SerializeField]  protected float cameraHeightFactor = 3f;
    
    private Moments.Recorder momentsRecorder;
    private Transform cameraTransform;    
    private int layer_mask;
    private float cameraCurrentZoom = 1f;
    private float cameraZoomVelocity = 0.25f;
    private float cameraTargetZoom = 1f;
    private Vector3 cameraCurrentMoveVelocity = Vector3.zero;
    private float maxViewportX = 1f;
    private float maxViewportY = 1f;

    /// <summary>
    /// Created lazily by UpdatePointSpawnBySide and, being static, shared by every instance; it
    /// stays null until SetTarget runs, and until then UpdateSpawnPointsPositions does nothing.
    /// </summary>
    public static SpawnPointsFromCamera spawnPointsFromCamera = null;
    
    public MapCameraEulerAngles GetCameraEulerAngles()
    {
        return cameraEulerAngles;
    }
        
    /// <summary>
    /// Lazily caches this component's own Transform. The direction helpers read it while
    /// UpdateCamera moves mCamera.transform, so the two agree only when the controller sits on the
    /// camera's object.
    /// </summary>
    protected Transform CameraTransform
    {
        get {
            if(!cameraTransform)
            {
                cameraTransform = GetComponent<Transform>();
            }
            return cameraTransform;
        }
    }
    
    void Awake()
    {
        momentsRecorder = GetComponent<Moments.Recorder>();
        
        // The border object is placed 5 units inside the low z edge of constraitBound; e.g. center
        // z 0 and size z 40 give a min z of -20 and a border at z -15.
        GameObject prefab = ResourcesManager.Load("Prefabs/MapObjects/Trash/FireBorder") as GameObject;
        GameObject clonedObj = Instantiate(prefab);
        borderTransform = clonedObj.transform;
        
        Vector3 leftEndOfZone = constraitBound.center - constraitBound.size/2f;
        borderTransform.position = new Vector3(0, 0, leftEndOfZone.z + 5f);
    }
        
    private void Start()
    {
        // The screen size minus the recorder's capture size is the range for its start point; e.g.
        // a 1920 wide screen and a 640 wide capture give 1280, so the start point begins centered
        // at 640.
        maxViewportX = Screen.width - momentsRecorder.m_Width;
        maxViewportY = Screen.height - momentsRecorder.m_Height;
        momentsRecorder.startPointViewX = maxViewportX/2;
        momentsRecorder.startPointViewY = maxViewportY/2;

        // GetCrossPoint and GetScreenToWorldPosition raycast only against this layer, so they
        // depend on Start having run.
        layer_mask =  LayerMask.GetMask("Terrain");
    }
    
    public void MoveBoundsForward(float deltaSpeed)
    {
        // The shift is not scaled by time here, so deltaSpeed is the full distance moved along
        // world z on this call; the camera then follows through the clamp in UpdateCamera.
        Vector3 shiftPosition = Vector3.forward * deltaSpeed;
        
        borderTransform.position += shiftPosition;
        constraitBound.center += shiftPosition;
    }
        
    private SpawnPointsFromCamera UpdatePointSpawnBySide()
    {
        if(spawnPointsFromCamera == null)
        {
            spawnPointsFromCamera = new SpawnPointsFromCamera();
        }
        
        // The top-right viewport corner is projected onto terrain and pushed outward by
        // borderSpawnZoneFromCamera in x and twice that in z. For example, a hit at (10, 0, 20)
        // with a value of 5 gives (15, 0, 30); a missed ray starts from the origin before the
        // offset.
        spawnPointsFromCamera.rightTop_SpawnCenterPoint = GetCrossPoint(new Vector3(1f,1f,0));
        spawnPointsFromCamera.rightTop_SpawnCenterPoint = new Vector3(spawnPointsFromCamera.rightTop_SpawnCenterPoint.x + GameConstants.borderSpawnZoneFromCamera,
                                                                       spawnPointsFromCamera.rightTop_SpawnCenterPoint.y,
                                                                       spawnPointsFromCamera.rightTop_SpawnCenterPoint.z + GameConstants.borderSpawnZoneFromCamera*2f);
        
        // The bottom-left corner mirrors this with the offsets subtracted.
        spawnPointsFromCamera.leftBottom_SpawnCenterPoint = GetCrossPoint(new Vector3(0f,0f,0));
        spawnPointsFromCamera.leftBottom_SpawnCenterPoint = new Vector3(spawnPointsFromCamera.leftBottom_SpawnCenterPoint.x - GameConstants.borderSpawnZoneFromCamera,
                                                                         spawnPointsFromCamera.leftBottom_SpawnCenterPoint.y,
                                                                         spawnPointsFromCamera.leftBottom_SpawnCenterPoint.z - GameConstants.borderSpawnZoneFromCamera*2f);

        // Camera right and up are flattened onto the ground plane and normalized, and the
        // flattened up serves as the screen's forward direction on the ground.
        spawnPointsFromCamera.rightCameraDirection = new Vector3(CameraTransform.right.x, 0f, CameraTransform.right.z).normalized;
        spawnPointsFromCamera.forwardCameraDirection = new Vector3(CameraTransform.up.x, 0f, CameraTransform.up.z).normalized;
     
        return spawnPointsFromCamera;
    }
    
    private Vector3 GetCrossPoint(Vector3 viewportPoint)
    {
        Ray ray = mCamera.ViewportPointToRay(viewportPoint);
        
        RaycastHit rayHit;
        // A miss returns Vector3.zero, which callers cannot tell apart from a real hit at the
        // origin.
        if(Physics.Raycast(ray, out rayHit, Mathf.Infinity, layer_mask ))
        {
            return rayHit.point;
        }
        
        return Vector3.zero;
    }
    
    public Vector3 GetScreenToWorldPosition(Vector3 screenPosition)
    {
        Ray ray = mCamera.ScreenPointToRay(screenPosition);
        
        RaycastHit rayHit;
        if(Physics.Raycast(ray, out rayHit, Mathf.Infinity, layer_mask ))
        {
            return rayHit.point;
        }
        else
        {
            // A miss is logged but still returns Vector3.zero, as in GetCrossPoint.
            Debug.LogError("ERROR: check logic: GetCrossPoint() screenPosition = " + screenPosition );
        }
        
        return Vector3.zero;
    }
    
    private void LateUpdate()
    {
        UpdateCamera();
    }
	
    public void SetTarget(GameEntity newTarget)
    {
        target = newTarget;
        // The camera snaps into place before the spawn points are recomputed, so the corner
        // raycasts use its new position.
        UpdateCamera(true);
        UpdatePointSpawnBySide();
    }
    
    public void SetZoom(float newZoom, float zoomVelocity)
    {
        cameraTargetZoom = newZoom;
        cameraZoomVelocity = zoomVelocity;
        // A zoom velocity of zero or less jumps straight to the new zoom; a positive one lets
        // UpdateCamera step toward it each frame.
        UpdateCamera(zoomVelocity <= 0);
    }
	
    public Vector3 GetClosestCameraBoundsPosition(Vector3 position)
    {
        // A viewport-space box centered on the screen, with its width and height shrunk by
        // borderOffset pixels. For example, a 1000 pixel wide view with borderOffset.x 40 gives
        // width 0.96, so x is clamped to 0.02..0.98; the box's y size is zero.
        Bounds cameraBounds = new Bounds(new Vector3(0.5f, 0, 0.5f),
                                         new Vector3 ((mCamera.pixelRect.width - borderOffset.x) / mCamera.pixelRect.width,
                                                      0.0f,
                                                      (mCamera.pixelRect.height - borderOffset.y) / mCamera.pixelRect.height));
        
        Vector3 viewportPoint = mCamera.WorldToViewportPoint (position);
        // Y and z are swapped so viewport y lines up with the box's z axis; the depth then sits in
        // y, which the zero-height box clamps to 0.
        viewportPoint = new Vector3(viewportPoint.x, viewportPoint.z, viewportPoint.y);

        Vector3 clampedViewportPoint = cameraBounds.ClosestPoint(viewportPoint);
        viewportPoint = new Vector3(clampedViewportPoint.x, clampedViewportPoint.z, clampedViewportPoint.y);

        // With depth clamped to 0, this world point lies on the camera's own plane rather than at
        // the input's depth.
        Vector3 newPosition = mCamera.ViewportToWorldPoint(viewportPoint);

        // The distance to the input is projected through the camera's pitch and yaw onto world z
        // and x and added back, then the height is reset to the input's y.
        float zDelta = (position - newPosition).magnitude * Mathf.Cos(-CameraTransform.eulerAngles.x * Mathf.Deg2Rad) * Mathf.Cos(CameraTransform.eulerAngles.y * Mathf.Deg2Rad);
        float xDelta = (position - newPosition).magnitude * Mathf.Cos(-CameraTransform.eulerAngles.x * Mathf.Deg2Rad) * Mathf.Sin(CameraTransform.eulerAngles.y * Mathf.Deg2Rad);
              
        newPosition = new Vector3(newPosition.x + xDelta, position.y, newPosition.z + zDelta);
		
		return newPosition;
    }
    
    public Vector3 GetCameraRelativeDirection(Vector3 globalDirection)
    {                        
        // Only the camera's yaw is applied; e.g. with yaw 90 the global forward (0, 0, 1) becomes
        // (1, 0, 0).
        return Quaternion.Euler(new Vector3(0f, CameraTransform.eulerAngles.y, 0f)) * globalDirection;
    }
    
    public Vector3 GetCameraRelativeRotationForPlayer(Vector3 globalRotation)
    {
        Vector3 vecRotation = Quaternion.Euler(CameraTransform.eulerAngles) * globalRotation;
        // The full camera rotation is applied, but the input's y replaces the rotated y.
        vecRotation = new Vector3(vecRotation.x, globalRotation.y, vecRotation.z);
        return vecRotation;
    }
    
    private void UpdateViewportMomentsRecorder(Vector3 playerPosition)
    {
        Vector3 viewportPoint = mCamera.WorldToViewportPoint(playerPosition);
        
        // Viewport 0..1 is scaled to the recorder's start range and clamped, so an off-screen
        // target pins the start point to an edge; e.g. viewport x 0.5 with a range of 1280 gives
        // 640.
        float currViewportX = viewportPoint.x * maxViewportX;
        float currViewportY = viewportPoint.y * maxViewportY;
        
        momentsRecorder.startPointViewX = Mathf.Clamp(currViewportX, 0, maxViewportX);
        momentsRecorder.startPointViewY = Mathf.Clamp(currViewportY, 0, maxViewportY);
    }
    
    void UpdateCamera(bool instantly = false)
    {
        // Does nothing until both a camera and a target are assigned.
        if(mCamera == null || target == null)
            return;
        
        if(cameraCurrentZoom != cameraTargetZoom)
        {
            if(instantly)
            {
                cameraCurrentZoom = cameraTargetZoom;
            }
            else
            {
                // Zoom steps toward the target at cameraZoomVelocity per second. If a step crosses
                // the target, the sign test flips and the value snaps to it; e.g. current 1,
                // target 1.1, velocity 0.25 and a 0.5 s frame give 1.125, which snaps to 1.1.
                float zoomSign = cameraTargetZoom > cameraCurrentZoom ? 1f : -1f;
                cameraCurrentZoom += zoomSign * cameraZoomVelocity * Time.deltaTime;
                if((cameraTargetZoom > cameraCurrentZoom ? 1f : -1f) != zoomSign )
                {
                    cameraCurrentZoom = cameraTargetZoom;
                }
            }
        }
                
        // The aim point is forwardPlayerDistance ahead of the target along its facing, so the view
        // leads its movement.
        Vector3 targetPosition = target.GetPosition() + target.Transfrom.forward * forwardPlayerDistance;
        UpdateViewportMomentsRecorder(targetPosition);
        
        Vector3 euler = new Vector3(cameraEulerAngles.x, cameraEulerAngles.y, 0);
        
        // The target's up vector, rotated by the configured pitch and yaw, gives the direction
        // from the aim point to the camera.
        Vector3 relativeOffset = Quaternion.Euler(euler) * target.Transfrom.up;
        
        Vector3 normaloffset = relativeOffset * -1 ;

        // The distance from the aim point is cameraSize times cameraHeightFactor; e.g. 10 times 3
        // gives 30 units.
        Vector3 desiredPosition = targetPosition + relativeOffset.normalized * cameraSize * cameraHeightFactor;
        Vector3 newPosition = instantly ? desiredPosition : Vector3.SmoothDamp(mCamera.transform.position, desiredPosition, ref cameraCurrentMoveVelocity, cameraMoveDampTime);
        // The clamp runs after smoothing, so at the bound's edge the camera stops while the aim
        // point keeps moving.
        newPosition = constraitBound.ClosestPoint(newPosition);

        // Spawn points move by the actual camera displacement, which must be measured before the
        // new position is assigned.
        UpdateSpawnPointsPositions(newPosition - mCamera.transform.position);
        mCamera.transform.position = newPosition;
        // The camera looks opposite the offset, back at the aim point.
        mCamera.transform.forward = normaloffset;
        
        // For example, zoom 1.2 with cameraSize 10 gives an orthographic size of 12.
        mCamera.orthographicSize = cameraCurrentZoom * cameraSize;
        
    }
    
    private void UpdateSpawnPointsPositions(Vector3 diffPosition)
    {
        if(spawnPointsFromCamera == null)
        {
            return;
        }
        
        spawnPointsFromCamera.rightTop_SpawnCenterPoint   += diffPosition;
        spawnPointsFromCamera.leftBottom_SpawnCenterPoint += diffPosition;
    }
    
}
