/*
 * Lays out cells edge to edge around a circle and shows only those inside the attached UIPanel's
 * clipping rectangle, recycling cell objects through an inactive pool. Setup must run first. It
 * measures the arc the clip rectangle covers on the ring between radius and radius + cellHeight,
 * then derives the angle per cell and the scroll limits. Refresh, called from every Update, turns
 * rotation into a first and last visible index and places those cells. Press and Drag change
 * rotation from touch input, and LateUpdate adds release momentum and springs rotation back inside
 * minRotation..maxRotation.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent (typeof(UIPanel))]
public class UIRoundedTableController : IgnoreTimeScale
{
	#region Public vars

    /// <summary>
    /// Cloned for each new cell when the pool is empty. If it is also a child of this object, Setup
    /// keeps it, inactive, instead of destroying it.
    /// </summary>
    public GameObject cellPrefab;

	public int cellsCount;
	public float cellWidth;
	public float cellHeight;

	/// <summary>
	/// Inner circle radius. Each cell's bottom edge is a chord whose two ends touch this circle,
	/// and the cell extends cellHeight outward from it.
	/// </summary>
	[SerializeField]
	protected float radius;

	/// <summary>
	/// Padding in degrees before the first cell and after the last one. Setup clamps it into
	/// 0..clipAngleRangeDeg.
	/// </summary>
	[SerializeField]
	protected float originRotation;
	[SerializeField]
	protected float endRotation;

	/// <summary>
	/// Scroll offset in degrees. At 0 the first cell sits at the start of the arc plus padding;
	/// larger values move every cell toward smaller angles.
	/// </summary>
	[SerializeField]
	protected float rotation;

	[SerializeField]
	protected Vector2 center = Vector2.zero;
	/// <summary>
	/// When fewer cells exist than fit in the arc, this centers them instead of applying the origin
	/// and end padding.
	/// </summary>
	[SerializeField]
	protected bool centerIfFits = true;
	
	public delegate void OnCellAtIndexBecomeVisible (int index);
	/// <summary>
	/// Called each time an index enters the visible range, after its cell is registered, so
	/// GetVisibleCellAtIndex returns that cell inside the handler. The cell may be a pooled one
	/// last used for another index.
	/// </summary>
	public OnCellAtIndexBecomeVisible onCellAtIndexBecomeVisible;
	
	#endregion
	
	#region Protected vars
	
	/// <summary>
	/// Allowed range for rotation. Outside it, Drag halves the movement and LateUpdate springs
	/// rotation back.
	/// </summary>
	protected float minRotation;
	protected float maxRotation;
	
	/// <summary>
	/// Padding actually in use, set by Setup's clamping or centering.
	/// </summary>
	protected float clippedOriginRotation;
	protected float clippedEndRotation;
	
	/// <summary>
	/// Limits of the clip arc in degrees, measured from straight up through the center, positive
	/// clockwise (toward +x), kept within -180..180.
	/// </summary>
	protected float minClipAngleDeg;
	protected float maxClipAngleDeg;
	protected float clipAngleRangeDeg;
	
	/// <summary>
	/// Upper bound on how many cells are shown at once.
	/// </summary>
	protected int maxVisibleCellsCount;
	
	/// <summary>
	/// sectorAngleDeg is the angle one cell's chord spans. dr is the distance from the center to
	/// that chord's midpoint, where each cell's origin is placed.
	/// </summary>
	protected float sectorAngleDeg;
	protected float dr;
	
	protected UIPanel mPanel;

	/// <summary>
	/// These two lists are parallel: the angle at each index belongs to the point at the same
	/// index, so every add to one is matched by an add to the other. OnDrawGizmos reads them as
	/// well.
	/// </summary>
	private List<Vector2> intersectionPoints = new List<Vector2> ();
	private List<float> intersectionPointsAngles = new List<float> ();

	/// <summary>
	/// Cells currently shown, keyed by cell index.
	/// </summary>
	protected Dictionary<int, GameObject> visibleCells = new Dictionary<int, GameObject> (); 
	/// <summary>
	/// Inactive cells waiting to be reused. Only Setup destroys cells.
	/// </summary>
	protected List<GameObject> cellsPull = new List<GameObject> ();
	
	#endregion

	#region Implementation 
	
	/// <summary>
	/// Returns the cached UIPanel, looking it up first and adding one if none exists.
	/// </summary>
	public UIPanel ClipPanel
	{
		get
		{
			if (mPanel == null)
				mPanel = this.GetComponent<UIPanel>();
			if (mPanel == null)
				mPanel = this.gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>
	/// Reads clipRange as center x, y and size z, w, and builds the rectangle from its lower-left
	/// corner. After Setup recenters it, the rectangle is centered on the panel's origin.
	/// </summary>
	public Rect ClippingRect
	{
		get
		{
			return new Rect(ClipPanel.clipRange.x - ClipPanel.clipRange.z/2f,
			                      ClipPanel.clipRange.y - ClipPanel.clipRange.w/2f,
			                      ClipPanel.clipRange.z, ClipPanel.clipRange.w);
		}
	}

	/// <summary>
	/// Runs every frame, in edit mode too, so the layout follows rotation. Changes made in
	/// LateUpdate are laid out in the next frame.
	/// </summary>
	public void Update(){
		Refresh ();
	}

    /// <summary>
    /// Rebuilds all layout state from the inspector values. It stops early with a warning, leaving
    /// the cleared state, if clipping is off or if cellWidth or radius is not positive. Call it
    /// again after changing sizes, radius, cell count or the panel.
    /// </summary>
    [ContextMenu ( "Setup" )]
	public void Setup ()
	{
        #region Cleanup

        // Every child except the template is destroyed. The template is deactivated and reattached
        // after DetachChildren has emptied the hierarchy.
        List<GameObject> children = new List<GameObject> ();

        GameObject templateCell = null;
        
        for ( int i = 0; i < transform.childCount; i++ ) {
            GameObject child = transform.GetChild ( i ).gameObject;
            if ( child != this.cellPrefab ){
                children.Add ( child );
            }else{
                templateCell = child;
                NGUITools.SetActive(child, false);
            }
        }

        transform.DetachChildren ();

        foreach ( GameObject child in children ) {
            NGUITools.Destroy ( child );
        }

        if (templateCell != null) {
            templateCell.transform.parent = this.transform;
        }
        
        this.visibleCells = new Dictionary<int, GameObject>();
        this.cellsPull = new List<GameObject>();
        this.intersectionPointsAngles = new List<float>();
        this.intersectionPoints = new List<Vector2> ();
        
        #endregion

        #region Init
        
        if (ClipPanel.clipping == UIDrawCall.Clipping.None) {
            Debug.LogWarning("ERROR: UIRoundedTableController: Setup(): ClipPanel.clipping == UIDrawCall.Clipping.None");
            return;
        }

        // Recenters the clip region on the panel origin while keeping its size.
        ClipPanel.clipRange = new Vector4(0f, 0f, ClipPanel.clipRange.z, ClipPanel.clipRange.w);
        
        if ( this.cellWidth <= 0 ) {
            Debug.LogWarning("ERROR: UIRoundedTableController: Setup(): cellWidth <= 0");
            return;
        }
        if ( this.radius <= 0 ) {
            Debug.LogWarning("ERROR: UIRoundedTableController: Setup(): radius <= 0");
            return;
        }

        this.StopDeceleration ();
        
        // Keeps the Asin argument below at no more than 1. For example, a cellWidth of 100 raises
        // a radius of 40 to 50.
        this.radius = Mathf.Max ( this.radius, this.cellWidth / 2f ); 

        // This is the angle a chord of length cellWidth subtends. With cellWidth 100 and radius
        // 100, Asin(0.5) is 30 degrees, so each cell spans 60 degrees and dr is Sqrt(10000 -
        // 2500), about 86.6.
        this.sectorAngleDeg = Mathf.Asin ( this.cellWidth / ( 2f * this.radius ) ) * 2f * Mathf.Rad2Deg;
        this.dr = Mathf.Sqrt ( Mathf.Pow ( this.radius , 2f ) - Mathf.Pow ( this.cellWidth / 2f , 2f ) );

        
        #endregion
        
		#region Clip angle compute
		
		float r1 = this.radius;
		float r2 = r1 + this.cellHeight;
		
		// Angle zero is straight up from the center, and every angle below is measured from this
		// point.
		Vector2 referencePoint = new Vector2 ( this.center.x, this.center.y + r1 );
		
		
		// These are the points where the clip rectangle's edges cross the ring's inner and outer
		// circles.
		List<Vector2> intr1 = new List<Vector2> ( FindRectCircleIntersections ( ClippingRect, this.center, r1 ) );
		List<Vector2> intr2 = new List<Vector2> ( FindRectCircleIntersections ( ClippingRect, this.center, r2 ) );
		
		intersectionPointsAngles.AddRange ( FindIntersectionPointsAngles ( referencePoint, this.center, r1, intr1 ) );
		intersectionPointsAngles.AddRange ( FindIntersectionPointsAngles ( referencePoint, this.center, r2, intr2 ) );
		
		intersectionPoints.AddRange ( intr1 );
		intersectionPoints.AddRange ( intr2 );
		
		
		// Rectangle corners that lie strictly inside the ring also bound its visible part, so they
		// join the candidate points with their own angles.
		List<Vector2> corners = new List<Vector2> ();
		corners.Add ( new Vector2 ( this.ClippingRect.xMin, this.ClippingRect.yMin ) );
		corners.Add ( new Vector2 ( this.ClippingRect.xMax, this.ClippingRect.yMin ) );
		corners.Add ( new Vector2 ( this.ClippingRect.xMin, this.ClippingRect.yMax ) );
		corners.Add ( new Vector2 ( this.ClippingRect.xMax, this.ClippingRect.yMax ) );
		
		foreach ( Vector2 corner in corners){
			
			Vector2 distVec = corner - this.center;
			float distVecM = distVec.magnitude;
			
			if( distVecM > r1 && distVecM < r2 ){
				
				this.intersectionPoints.Add ( corner );
				
				this.intersectionPointsAngles.Add ( FindIntersectionPointAngle(referencePoint, this.center, distVecM, corner) );
			}
		}
		
		// Straight below the center, the signed angle jumps between -180 and 180. If that bottom
		// point of either circle lies in the rectangle, the visible arc crosses the jump. The
		// point is therefore recorded at both -180 and 180, stretching the arc to both limits.
		List<Vector2> edges = new List<Vector2>();
		
		edges.Add ( new Vector2 ( this.center.x, this.center.y - r1) );
		edges.Add ( new Vector2 ( this.center.x, this.center.y - r2) );
		
		foreach ( Vector2 edge in edges){
			
			if ( this.ClippingRect.Contains ( edge )){
				
				this.intersectionPoints.Add ( edge );
				this.intersectionPointsAngles.Add ( -180f );
				
				this.intersectionPoints.Add ( edge );
				this.intersectionPointsAngles.Add ( 180f );
			}
		}
		
		if ( this.intersectionPointsAngles.Count > 0 ) {
			
			#region Clip angle compute
			// The points with the smallest and largest angle mark the ends of the visible arc.
			// Because the lists are parallel, the index IndexOf finds also selects the matching
			// point.
			int index1 = this.intersectionPointsAngles.IndexOf ( this.intersectionPointsAngles.Min () );
			int index2 = this.intersectionPointsAngles.IndexOf ( this.intersectionPointsAngles.Max () );
			
			Vector2 referenceVector = new Vector2 ( this.center.x, this.center.y + this.radius ) - this.center;
			
			Vector2 intersectionVector2 = this.intersectionPoints [ index1 ] - this.center;
			Vector2 intersectionVector1 = this.intersectionPoints [ index2 ] - this.center;
			
			Vector3 normal = new Vector3 ( this.center.x, this.center.y, -1f );
			
			// Each limit is pushed out by half a sector, so a cell centered just outside the arc
			// still shows its visible part. A point straight below gives a zero sign; zeroSign -1
			// reports it as -180 for the minimum, and +1 reports it as 180 for the maximum.
			this.minClipAngleDeg = SignedVectorAngle ( referenceVector, intersectionVector2, normal, -1f ) - this.sectorAngleDeg / 2;
			this.minClipAngleDeg = Mathf.Clamp ( minClipAngleDeg, -180f, 180f );
			
			this.maxClipAngleDeg = SignedVectorAngle ( referenceVector, intersectionVector1, normal, 1f ) + this.sectorAngleDeg / 2;
			this.maxClipAngleDeg = Mathf.Clamp ( this.maxClipAngleDeg, -180f, 180f );
			
			this.clipAngleRangeDeg = this.maxClipAngleDeg - this.minClipAngleDeg;
			
			// A range that is not positive is treated as wrapping all the way round, and 360 is
			// added.
			if ( this.clipAngleRangeDeg <= 0) {
				this.clipAngleRangeDeg += 360f;
			}
			
			// For example, a 150-degree range with 60-degree sectors gives 3 cells: part way
			// between steps, a cell at each edge is partly visible.
			this.maxVisibleCellsCount = Mathf.CeilToInt ( this.clipAngleRangeDeg / this.sectorAngleDeg );
			
			// This is how many whole cells fit around the full circle, for example 6 for 60-degree
			// sectors. If the arc would hold more, it is cut to exactly that many sectors,
			// starting half a sector earlier.
			int maxSectorsCount = Mathf.FloorToInt ( 360f / this.sectorAngleDeg );
			
			if ( maxVisibleCellsCount > maxSectorsCount ){
				this.maxVisibleCellsCount = maxSectorsCount;
				
				this.minClipAngleDeg -= this.sectorAngleDeg/2;
				
				this.clipAngleRangeDeg = this.sectorAngleDeg * maxVisibleCellsCount;
				this.maxClipAngleDeg = this.minClipAngleDeg + this.clipAngleRangeDeg;
			}

			// Example of centering: a 150-degree range, 60-degree sectors and 2 cells make both
			// paddings (150 - 60) / 2 = 45. The cells then sit 45 and 105 degrees into the arc, 45
			// degrees from each end.
			if ( cellsCount < maxVisibleCellsCount && centerIfFits ){
				clippedOriginRotation = clippedEndRotation = (clipAngleRangeDeg - sectorAngleDeg * (cellsCount - 1))/2f;
			}else{
				clippedOriginRotation = Mathf.Clamp ( this.originRotation, 0f, this.clipAngleRangeDeg );
				clippedEndRotation = Mathf.Clamp ( this.endRotation, 0f, this.clipAngleRangeDeg );
			}
			
			#endregion
			
			this.minRotation = 0;
			// This is the rotation that brings the last cell to the end padding. For example, 10
			// cells of 60 degrees in a 150-degree arc with no padding give 540 - 150 = 390. The
			// value never drops below 0, so a list that fits has a zero-width range.
			this.maxRotation = Mathf.Max ( this.minRotation, ( this.sectorAngleDeg * (this.cellsCount -1 ) - ( this.clipAngleRangeDeg - this.clippedOriginRotation - this.clippedEndRotation) ) );
		}
		else{
			Debug.LogWarning("WARNING: UIRoundedTableController: There are no visible cells, because circle doesn't intersects clipping rect");
		}

		#endregion
	}

	/// <summary>
	/// Relies on Setup having set the sector and clip angles. Finds which indices fall inside the
	/// clip arc, returns cells that left it to the pool, takes a cell for each newly visible index,
	/// then sets position and rotation for every visible cell.
	/// </summary>
	public void Refresh ()
	{
		
		// Negated scroll offset relative to minRotation. Positive values mean the list is pulled
		// back before its start.
		float rotWithAccessToOriginRotation = - this.minRotation - this.rotation;
		
		int firstIndex = 0;
		
		if ( rotWithAccessToOriginRotation <= 0) {
			// First index whose angle is not before the arc start. With rotation 90, no padding
			// and 60-degree sectors, Ceil(90 / 60) = 2. When the list is pulled back past its
			// start, index 0 is first.
			firstIndex = Mathf.CeilToInt ( (-rotWithAccessToOriginRotation - this.clippedOriginRotation) / this.sectorAngleDeg );
		}
		firstIndex = Mathf.Clamp ( firstIndex, 0, this.cellsCount);

		// Last index whose angle does not pass the arc end. In the example, Floor((150 + 90) / 60)
		// = 4, so indices 2 to 4 are shown. The index is then limited to the cell count and to
		// maxVisibleCellsCount cells from firstIndex; -1 leaves the range empty.
		int lastIndex = Mathf.FloorToInt ( (this.clipAngleRangeDeg - rotWithAccessToOriginRotation - this.clippedOriginRotation) / this.sectorAngleDeg );
		lastIndex = Mathf.Clamp ( lastIndex, -1, Mathf.Min ( cellsCount - 1, firstIndex + maxVisibleCellsCount - 1  ));

		// The keys are copied so entries can be removed while looping.
		foreach ( int index in this.visibleCells.Keys.ToList() ){
			if ( index < firstIndex || index > lastIndex ){
				GameObject cell = this.visibleCells [ index ];
				this.PutCellToPull ( cell );
				this.visibleCells.Remove (index);
			}
		}

		// The extra bounds stop the loop for an empty list or when firstIndex equals cellsCount.
		for (int index = firstIndex; index <= lastIndex && index >= 0 && index < cellsCount; index++) {

			// Worked example: with minClipAngleDeg -75, the index-2 cell above lands at -75 - 90 +
			// 0 + 120 = -45 degrees.
			float angleDeg = this.minClipAngleDeg + rotWithAccessToOriginRotation + clippedOriginRotation + index * this.sectorAngleDeg;

			GameObject cell = null;
			
			if ( this.visibleCells.Keys.Contains ( index ) ){
				cell = this.visibleCells [ index ];
			}else{
				cell = this.PopCellFromPull ();
				
				this.visibleCells.Add ( index, cell );
				
				if ( this.onCellAtIndexBecomeVisible != null )
					this.onCellAtIndexBecomeVisible ( index );
			}

			Transform T = cell.transform;
			
			// Rotating about -z by the angle turns the cell's up axis outward along its radius,
			// matching the position set below.
			T.rotation = Quaternion.AngleAxis ( angleDeg, Vector3.back );
			
			// x uses Sin and y uses Cos because angles are measured clockwise from up. The cell's
			// origin goes to the chord midpoint at distance dr.
			Vector3 T_local = new Vector3 ( this.center.x + dr * Mathf.Sin ( angleDeg * Mathf.Deg2Rad ), 
			                               this.center.y + dr * Mathf.Cos ( angleDeg * Mathf.Deg2Rad), 
			                               0f );
			
			T.localPosition = T_local;
	        
		}

	}

	/// <summary>
	/// Reuses the first pooled cell, or otherwise creates one from cellPrefab, or an empty
	/// GameObject when there is no prefab. It then parents the cell here, resets its local
	/// transform, copies this object's layer and activates it.
	/// </summary>
	private GameObject PopCellFromPull(){
		GameObject cell = null;

		if ( this.cellsPull.Count > 0 ) {
			cell = this.cellsPull.First();
			this.cellsPull.Remove ( cell );
		}
		else {
            if (cellPrefab != null)
            {
                cell = Instantiate(cellPrefab);
            }
            else
            {
                cell = new GameObject();
            }
		}

        if ( cell != null ){
            cell.transform.parent = transform;
            cell.transform.localPosition = Vector3.zero;
            cell.transform.localScale = Vector3.one;
            cell.transform.localRotation = Quaternion.identity;

            cell.layer = gameObject.layer;

            NGUITools.SetActive ( cell, true );
        }
		
		return cell;
	}

	/// <summary>
	/// Deactivates the cell and keeps it for reuse; it stays a child of this object.
	/// </summary>
	private void PutCellToPull ( GameObject cell ){

		NGUITools.SetActive ( cell, false );

		this.cellsPull.Add(cell);
	}

	/// <summary>
	/// Returns null when that index is not currently shown.
	/// </summary>
	public GameObject GetVisibleCellAtIndex ( int index ){
		if ( this.visibleCells.Keys.Contains (index) ){
			return this.visibleCells[index];
		}
		return null;
	}



	/// <summary>
	/// Builds a new list on each call, so changing it does not affect the shown cells.
	/// </summary>
	public List<GameObject> VisibleCells{
		get {
			return this.visibleCells.Values.ToList ();
		}
	}
	
	/// <summary>
	/// Places the cell at index at the arc start plus padding; for example, index 3 with 60-degree
	/// sectors gives 180. Values past maxRotation are sprung back by LateUpdate while no drag is
	/// active.
	/// </summary>
	public void ScrollToCellAtIndex ( int index ){
		this.StopDeceleration ();

		this.rotation = index * sectorAngleDeg;
	}
	
	#endregion
	
	#region Helpers
	
	/// <summary>
	/// Returns the signed angle, positive clockwise, from the direction of referencePoint to the
	/// direction of intersectionPoint, both measured from c.
	/// </summary>
	private float FindIntersectionPointAngle ( Vector2 referencePoint, Vector2 c, float r, Vector2 intersectionPoint )
	{
		
		Vector2 ri = referencePoint - c;
		
		Vector2 v = intersectionPoint - c;
		
		return SignedVectorAngle ( ri, v, new Vector3 ( c.x, c.y, -1f ), -1f );
	}
	
	/// <summary>
	/// Maps each point to its angle, keeping the input order.
	/// </summary>
	private List<float> FindIntersectionPointsAngles ( Vector2 referencePoint, Vector2 c, float r, List<Vector2> intersectionPoints )
	{
		
		List<float> result = new List<float> ();
		
		foreach ( Vector2 point in intersectionPoints ) {
			result.Add ( FindIntersectionPointAngle( referencePoint, c, r, point ) );
		}
		
		return result;
	}
	
	
	/// <summary>
	/// Collects crossings with the left, top, right and bottom edges, in that order. A crossing
	/// exactly at a corner can appear twice.
	/// </summary>
	private List<Vector2> FindRectCircleIntersections ( Rect rect, Vector2 c, float r ) {
		
		List<Vector2> result = new List<Vector2> ();
		
		result.AddRange ( FindLineCircleIntersections( c, r, new Vector2( rect.xMin, rect.yMax ), new Vector2( rect.xMin, rect.yMin ) ) );
		
		result.AddRange ( FindLineCircleIntersections( c, r, new Vector2( rect.xMax, rect.yMax ), new Vector2( rect.xMin, rect.yMax ) ) );
		
		result.AddRange ( FindLineCircleIntersections( c, r, new Vector2( rect.xMax, rect.yMin ), new Vector2( rect.xMax, rect.yMax ) ) );
		
		result.AddRange ( FindLineCircleIntersections( c, r, new Vector2( rect.xMin, rect.yMin ), new Vector2( rect.xMax, rect.yMin ) ) );
		
		return result;
	}
	
	/// <link>http://mathworld.wolfram.com/Circle-LineIntersection.html</link> 
	private List<Vector2> FindLineCircleIntersections ( Vector2 c, float r, Vector2 p1, Vector2 p2 ) {
		// Solves |p1 + t(p2 - p1) - c|^2 = r^2 as the quadratic dR_ t^2 + D t + s = 0 with
		// discriminant Q, keeping only roots with t in 0..1, which lie on the segment. For
		// example, the segment from (-200, 50) to (200, 50) and a radius-100 circle at the origin
		// give t of about 0.717 and 0.283, the points (86.6, 50) and (-86.6, 50).
		List<Vector2> result = new List<Vector2> ();
		
		float dX = p2.x - p1.x;
		float dY = p2.y - p1.y;
		
		float dR_ = dX * dX + dY * dY;
		
		float D = 2 * ( dX * (p1.x - c.x) + dY * (p1.y - c.y) );
		
		float s = (p1.x - c.x) * (p1.x - c.x) + (p1.y - c.y) * (p1.y - c.y) - r * r;
		
		float Q = D * D - 4 * dR_ * s;
		
		float t;
		
		// The length check skips segments whose ends coincide. Q > 0 means the line crosses the
		// circle twice, and each crossing is kept only if it lies within the segment.
		if ( dR_ > 0.0000001 && Q > 0 ) {
			
			t = ( -D + Mathf.Sqrt ( Q ) ) / ( 2f * dR_ );
			
			if ( t >= 0 && t <= 1 )
				result.Add ( new Vector2 ( p1.x + t*dX, p1.y + t*dY ) );
			
			t = ( -D - Mathf.Sqrt ( Q ) ) / ( 2f * dR_ );
			
			if ( t >= 0 && t <= 1 )
				result.Add ( new Vector2 ( p1.x + t*dX, p1.y + t*dY ) );
		}
		else if ( Q == 0 ) {
			
			// A Q of exactly 0 means the line touches the circle at a single point.
			t = - D / ( 2f * dR_ );
			
			if ( t >= 0 && t <= 1 )
				result.Add ( new Vector2 ( p1.x + t*dX, p1.y + t*dY ) );
		}
		
		return result;
	}
	
	
	/// <summary>
	/// Returns Vector3.Angle, signed by whether toV lies on the side that Cross(normal, fromV)
	/// points to. For vectors in the xy plane only the normal's z matters: z -1 makes a clockwise
	/// turn positive, and z +1 a counterclockwise one. When the sign is zero, as when toV points
	/// opposite fromV, zeroSign decides it, giving -180 or 180.
	/// </summary>
	private float SignedVectorAngle ( Vector3 fromV, Vector3 toV, Vector3 normal, float zeroSign = -1f ) {
		
		
		Vector3 perpVector = Vector3.Cross ( normal, fromV );
		float angle = Vector3.Angle ( fromV, toV );
		float sign = Vector3.Dot ( perpVector, toV );
		angle *= sign == 0f ? zeroSign : Mathf.Sign ( sign );
		return angle;
	}
	
	//Linear Algebra Methods
	/// <summary>
	/// Returns if the point is on the line segment side, left or right or is in the segment.  
	/// </summary>
	/// <returns><c>0</c> - is inline segment, <c>1</c> - is on the left side of the line segment, <c>2</c> - is on the right side of the linesegment</returns>
	private int PointOnWhichSideOfLineSegment ( Vector3 linePoint1, Vector3 linePoint2, Vector3 point ) {
		
		// The result says where the point lies along the segment's direction: 1 when it is at or
		// behind linePoint1 (dot not positive), 0 within the segment's length past linePoint1, 2
		// beyond linePoint2. It is called with points already projected onto the line.
		Vector3 lineVec = linePoint2 - linePoint1;
		Vector3 pointVec = point - linePoint1;
		
		float dot = Vector3.Dot ( pointVec, lineVec );
		
		//point is on side of linePoint2, compared to linePoint1
		if ( dot > 0 ) {
			
			//point is on the line segment
			if ( pointVec.magnitude <= lineVec.magnitude ) {
				return 0;
			}
			
			//point is not on the line segment and it is on the side of linePoint2
			else {
				return 2;
			}
		}
		
		//Point is not on side of linePoint2, compared to linePoint1.
		//Point is not on the line segment and it is on the side of linePoint1.
		else {
			return 1;
		}
	}
	
	/// <summary>
	/// lineVec must have unit length, because the dot product is used directly as the distance
	/// along it. ProjectPointOnLineSegment passes a normalized vector.
	/// </summary>
	private Vector3 ProjectPointOnLine ( Vector3 linePoint, Vector3 lineVec, Vector3 point ) {
		
		//get vector from point on line to point in space
		Vector3 linePointToPoint = point - linePoint;
		
		float dot = Vector3.Dot ( linePointToPoint, lineVec );
		
		return linePoint + lineVec * dot;
	}
	
	/// <summary>
	/// Projects the point onto the line, then uses the nearer end instead when the projection falls
	/// outside the segment.
	/// </summary>
	private Vector3 ProjectPointOnLineSegment ( Vector3 linePoint1, Vector3 linePoint2, Vector3 point ) {
		
		Vector3 lineVec = linePoint2 - linePoint1;
		
		Vector3 projectedPoint = ProjectPointOnLine ( linePoint1, lineVec.normalized, point );
		
		int side = PointOnWhichSideOfLineSegment ( linePoint1, linePoint2, projectedPoint );
		
		//The projected point is on the line segment
		if ( side == 0 ) {
			return projectedPoint;
		}
		
		if ( side == 1 ) {
			return linePoint1;
		}
		
		if ( side == 2 ) {
			return linePoint2;
		}
		
		//output is invalid
		return Vector3.zero;
	}
	
	#endregion
	
	#region Editor routines
	
	/// <summary>
	/// Draws in this object's local space: the ring's two circles, the start and end of the padded
	/// cell arc, the extreme clip points found by Setup, and a box over each active child's cell
	/// area.
	/// </summary>
	private void OnDrawGizmos ()
	{
		Gizmos.matrix = transform.localToWorldMatrix;
		
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(center, this.radius);
		Gizmos.DrawWireSphere(center, this.radius + this.cellHeight);
		
		Gizmos.color = Color.blue;
		// Blue marks where the first cell sits at rotation 0; cyan marks where the end padding
		// begins.
		float angleDeg1 = this.minClipAngleDeg + this.clippedOriginRotation;
		Vector3 T_local1 = new Vector3 (this.center.x + (this.radius + this.cellHeight) * Mathf.Sin(angleDeg1 * Mathf.Deg2Rad), 
		                                this.center.y + (this.radius + this.cellHeight) * Mathf.Cos(angleDeg1 * Mathf.Deg2Rad), 
		                               0f);
		Gizmos.DrawLine (this.center , T_local1);
		
		Gizmos.color = Color.cyan;
		float angleDeg2 = this.maxClipAngleDeg - this.clippedEndRotation;
		Vector3 T_local2 = new Vector3 (this.center.x + (this.radius + this.cellHeight) * Mathf.Sin(angleDeg2 * Mathf.Deg2Rad),
		                                this.center.y + (this.radius + this.cellHeight) * Mathf.Cos(angleDeg2 * Mathf.Deg2Rad), 
		                                0f);
		Gizmos.DrawLine (this.center , T_local2);

		
		// Red marks the point with the largest angle, black the one with the smallest.
		if ( this.intersectionPoints.Count > 0 ) {
			
			int index1 = this.intersectionPointsAngles.IndexOf ( this.intersectionPointsAngles.Min () );
			int index2 = this.intersectionPointsAngles.IndexOf ( this.intersectionPointsAngles.Max () );
			
			Gizmos.color = Color.red;
			Vector2 red = this.intersectionPoints [ index2 ];
			Gizmos.DrawSphere ( red , Mathf.Min (5f, this.radius / 10f) );
			Gizmos.DrawLine( this.center , red);
			
			Gizmos.color = Color.black;
			Vector2 black = this.intersectionPoints [ index1 ];
			Gizmos.DrawSphere ( black , Mathf.Min (5f, this.radius / 10f) );
			Gizmos.DrawLine( this.center , black);
		}

		Gizmos.color = Color.black;
		foreach ( Transform T in this.transform ){
			if (T.gameObject.activeSelf) {
				Gizmos.matrix = T.localToWorldMatrix;
				// Boxes are raised half a cellHeight above the child's origin because cells grow
				// outward from their chord.
				Gizmos.DrawWireCube( new Vector3( 0f, cellHeight/2, 0f ) , new Vector3(this.cellWidth, this.cellHeight, 20));
			}
		}
		
	}
	
	#endregion
	
	#region Drag	

	/// <summary>
	/// Times are in real seconds. mDragAngleDistance sums the angle of the current drag before any
	/// halving, and mLastPos is the last touch point in world space.
	/// </summary>
	protected bool mDragStarted = false;
	protected float mDragStartTime = 0f;
	protected float mDragEndTime = 0f;

	protected float mDragAngleDistance = 0.0f;
	protected Vector2 mDragStartOffset = Vector2.zero;
	protected float mDecelerationVelocity = 0f;

	protected Vector3 mLastPos = Vector3.zero;

	/// <summary>
	/// On press, this clears momentum and starts timing a new drag. On release, it ends the timing
	/// and starts momentum from the average drag speed.
	/// </summary>
	public void Press(bool pressed)
	{
		if (pressed)
		{
			mDragStarted = false;
			mDragStartOffset = Vector2.zero;
			
			// Remove all momentum on press
			mLastPos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
				
			StopDeceleration();

			mDragStartTime = mDragEndTime = Time.realtimeSinceStartup;
			mDragAngleDistance = 0f;
			
		}
		else
		{
			mDragStarted = false;
			mDragEndTime = Time.realtimeSinceStartup;
			
			BeginDeceleration();
		}
	}

	public void Drag()
	{
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

		if (!mDragStarted)
		{
			mDragStarted = true;
			// The movement accumulated before the drag began is subtracted from every later
			// position, so the first Drag rotates by about zero instead of jumping.
			mDragStartOffset = UICamera.currentTouch.totalDelta;
		}

		// The angle is taken between the previous and current touch directions, measured from the
		// center in world space.
		Vector3 currentPos = UICamera.currentCamera.ScreenToWorldPoint ( UICamera.currentTouch.pos - mDragStartOffset );
		
		Vector3 worldCenter = this.transform.TransformPoint ( center );
		
		Vector2 lastDir = mLastPos - worldCenter;
		Vector2 currentDir = currentPos - worldCenter;
		
		// A z of +1 makes a counterclockwise finger motion positive, which raises rotation and
		// moves the cells counterclockwise with the finger.
		Vector3 normal = new Vector3 ( center.x, center.y, 1f );
		
		float angle = SignedVectorAngle( lastDir, currentDir, normal );

		mDragAngleDistance += angle;

		// Outside the scroll limits, the list moves half as far as the finger.
		if (this.rotation < this.minRotation || this.rotation > this.maxRotation)
			angle *= 0.5f;


		this.rotation += angle;
		
		mLastPos = currentPos;
	}

	protected void BeginDeceleration()
	{
		// Average angular speed over the whole drag, in degrees per real second; for example, 90
		// degrees over 0.5 s gives 180.
		mDecelerationVelocity = mDragAngleDistance / ( mDragEndTime - mDragStartTime );
	}

	protected void StopDeceleration()
	{
		mDecelerationVelocity = 0f;
	}

	/// <summary>
	/// Uses the real-time delta from the base class. Only while no drag is active, momentum is
	/// added to rotation and eased toward zero. Rotation is then eased back into min..max with a
	/// stronger spring.
	/// </summary>
	public void LateUpdate ()
	{		
		float delta = UpdateRealTimeDelta();
		
		if (!mDragStarted)
		{
			if (mDecelerationVelocity != 0f)
			{
				rotation += mDecelerationVelocity * delta;

                mDecelerationVelocity = NGUIMath.SpringLerp(mDecelerationVelocity, 0f, 5f, delta);

			}
			
			float clampedRotation = rotation;
			
			if ( rotation < minRotation )
			{
				clampedRotation = minRotation;
			}
			else if ( rotation > maxRotation)
			{
				clampedRotation = maxRotation;
			}
			
			if( rotation != clampedRotation)
				rotation = NGUIMath.SpringLerp(rotation, clampedRotation, 20f, delta);
		}

	}

	#endregion
}
