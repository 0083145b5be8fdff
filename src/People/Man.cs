/*
 * Picks one of the serialized meshes uniformly at random and assigns it to the referenced mesh
 * filter each time RandomizeVisuals is called.
 */
using UnityEngine;

namespace Zaltanix.IdleMarket.People
{
	public class Man : MonoBehaviour
	{
		[Header("References")]
		[SerializeField] private MeshFilter _meshFilter;

		[Header("Resources")]
		[SerializeField] private Mesh[] _visualMeshes;
		public void RandomizeVisuals()
		{
			var index = Random.Range(0, _visualMeshes.Length);
			Mesh mesh = _visualMeshes[index];
			_meshFilter.mesh = mesh;
		}
	}
}
