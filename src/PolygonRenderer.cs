using UnityEngine;

/// <summary>
/// Draws the slope: SnowSlope fills the MeshFilter's mesh, and the MeshRenderer shows it.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class PolygonRenderer : MonoBehaviour {
}
