/*
 * Holds the mesh, offset and spacing settings for an object that needs a MeshFilter, a
 * MeshRenderer and a FollowSpline.
 */
using UnityEngine;
using NKH.MiniSplineInternal;

[RequireComponent(typeof(MeshFilter)), RequireComponent(typeof(MeshRenderer)), RequireComponent(typeof(FollowSpline))]
public class LinkMesh : MonoBehaviour{
	public Mesh referencedMesh;
	public Mesh generatedMesh{get;set;}
	public Vector3 offset;
    public float spacing = 2;
}
