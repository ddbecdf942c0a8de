/*
 * Builds the slope the player rides from the pointer's height. Each physics step turns the
 * vertical input into a point ahead of the player. The input comes from a held mouse, and
 * otherwise drifts toward defaultInput; it is smoothed, clamped and rate-limited. Each tick of
 * horizontal player travel appends that point to surfacePoints. The last entry is a tail point
 * that is re-placed every step so the surface runs off-screen, and points far left of the view are
 * pruned. The same list rebuilds the filled mesh, the EdgeCollider2D and a LineRenderer outline.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(PolygonRenderer))]
public class SnowSlope : MonoBehaviour {

    EdgeCollider2D col;
    internal Vector2 lastCreatedPoint;
    float lastMovement = 0;
    public Rigidbody2D playerRB;
    public LineRenderer line;

    public float smoothing=3, tick=0.3f, xInputPos=20, returnToDefaultSpeed = 0.1f, defaultInput=0.4f, futureSlopeAngle=0.45f;
    /// <summary>
    /// timer starts high so the first step adds a point at once.
    /// </summary>
    float timer=10, drawArea;
    public float minInput = 0.1f;
    public float maxInput = 0.9f;
    public float inputMultiplier = 0.6f, maxMovePerFrame = 0.1f;
    MeshFilter filter;
    internal float lastInputPerc= 0.075f;
    public GameObject inputIndicator, snowCenterPos;
    List<Vector2> surfacePoints = new List<Vector2>();

	// Use this for initialization
	void Start () {
        col = gameObject.GetComponent<EdgeCollider2D>();
        filter = GetComponent<MeshFilter>();
        drawArea = Camera.main.orthographicSize;
        // The second point is a placeholder that becomes the tail, which is overwritten every
        // step.
        surfacePoints.Add(Vector2.left * 1000 + Vector2.up * futureSlopeAngle); surfacePoints.Add(new Vector2());
	}

    void FixedUpdate()
    {
        RemoveDistantPoints();
        // Accumulates horizontal distance, so new points are spaced by player travel, not by time.
        timer += playerRB.velocity.x * Time.deltaTime;
        Vector2 createPoint = lastCreatedPoint + Vector2.right * tick;
        float posYInput = Mathf.Lerp(lastInputPerc, defaultInput, returnToDefaultSpeed * Time.deltaTime);
        if (Input.GetMouseButton(0) && !EventSystem.current.IsPointerOverGameObject())
            posYInput = Input.mousePosition.y / Screen.height;
        posYInput = Mathf.Lerp(lastInputPerc, posYInput, Time.deltaTime * smoothing);
        posYInput = Mathf.Clamp(posYInput, minInput, maxInput);
        float maxMove = maxMovePerFrame * playerRB.velocity.x * Time.deltaTime;
        // Limits how far this step's change may differ from the previous step's change, scaled by
        // speed. Example: a last change of 0.01 with maxMove 0.002 allows 0.008 to 0.012.
        posYInput = Mathf.Clamp(posYInput, lastInputPerc + lastMovement - maxMove, lastInputPerc + lastMovement + maxMove);
        lastMovement = posYInput - lastInputPerc;
        lastInputPerc = posYInput;

        // drawArea is the camera's half-height. With inputMultiplier 0.6, input 0 lands drawArea
        // below snowCenterPos and input 1 lands 0.2 × drawArea above it.
        createPoint.y = snowCenterPos.transform.position.y - drawArea + posYInput * (drawArea * 2) * inputMultiplier;
        createPoint.x = playerRB.transform.position.x + xInputPos * drawArea;
        inputIndicator.transform.position = createPoint;

        if (timer > tick)
        {
            timer = 0;
            AddPoint(createPoint);
        }

        // The tail point sits 1000 units right of the newest point and futureSlopeAngle lower.
        surfacePoints[surfacePoints.Count - 1] = lastCreatedPoint + 1000 * Vector2.right + Vector2.down * futureSlopeAngle;
        GenerateMesh();

        line.SetVertexCount(surfacePoints.Count);

        for(int i = 0; i < surfacePoints.Count; i++)
        {
            // Positions are written in reverse order, one unit below the surface.
            line.SetPosition(surfacePoints.Count - i - 1, (Vector3)surfacePoints[i] + new Vector3(0,-1,-5));
        }
    }

    private void RemoveDistantPoints()
    {
        int index = 0;
        // Counts points left of the screen edge, excluding the first and the last two. Removing
        // that count minus ten from the front keeps roughly ten points behind the view.
        for(int i = 1;i<surfacePoints.Count-2;i++)
        {
            if(surfacePoints[i].x < xCuttOff)
            {
                index += 1;
            }
        }
        index -= 10;
        if(index > 0)
            surfacePoints.RemoveRange(0, index);
    }

    private void AddPoint(Vector2 point)
    {
        // New points go before the tail so the tail stays last.
        surfacePoints.Insert(surfacePoints.Count-1, point);
        lastCreatedPoint = point;
    }


    private float xCuttOff
    {
        get{
            Vector3 leftSide = Camera.main.ScreenToWorldPoint(Vector3.zero);
            return leftSide.x;
        }
    }

    void GenerateMesh()
    {
        List<Vector3> verts = new List<Vector3>();
        List<int> triangles = new List<int>();
        List<Vector2> uvs = new List<Vector2>();

        // Each adjacent pair becomes a quad reaching 1000 units down, made of two triangles. UVs
        // equal the positions, so the texture tiles in world space. Example: 5 points give 16
        // vertices and 24 indices.
        for (int i = 0; i < surfacePoints.Count - 1;i++)
        {
            verts.Add(surfacePoints[i]);
            verts.Add(surfacePoints[i + 1]);
            verts.Add(surfacePoints[i+1] + new Vector2(0,-1000));
            verts.Add(surfacePoints[i]   + new Vector2(0, -1000));
            uvs.Add(surfacePoints[i]);
            uvs.Add(surfacePoints[i + 1]);
            uvs.Add(surfacePoints[i + 1] + new Vector2(0, -1000));
            uvs.Add(surfacePoints[i] + new Vector2(0, -1000));

            triangles.Add(verts.Count - 4);
            triangles.Add(verts.Count - 3);
            triangles.Add(verts.Count - 2);
            triangles.Add(verts.Count - 4);
            triangles.Add(verts.Count - 2);
            triangles.Add(verts.Count - 1);
        }

        filter.mesh.Clear();
        filter.mesh.vertices = verts.ToArray();
        filter.mesh.triangles = triangles.ToArray();
        filter.mesh.uv = uvs.ToArray();
        filter.mesh.RecalculateNormals();

        col.points = surfacePoints.ToArray();
    }
}
