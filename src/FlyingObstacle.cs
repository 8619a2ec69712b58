/*
 * Throws a pooled copy of an obstacle's mesh into the air and moves it with simple physics until
 * it drops below y -5 or passes z -5, then returns it to the pool. Initialize sets the look, pose
 * and a random launch, and registers DoUpdate with LevelManager. DoUpdate unregisters itself
 * before pooling.
 */
using UnityEngine;

public class FlyingObstacle : Poolable
{
    public MeshFilter meshFilter;
	public MeshRenderer meshRenderer;
	public Transform cachedTransform;
	public float gravity;
	public float minUpwardForce;
	public float maxUpwardForce;
	public float maxSidewaysForce;
	public float forwardForce;
	public float minRotAngle;
	public float maxRotAngle;

	Vector3 position;
	Vector3 velocity;
	float rotationAngle;
	Vector3 rotationAxis;

	public void Initialize(Mesh mesh, Material material, Transform transform)
	{
		meshFilter.sharedMesh = mesh;
		meshRenderer.sharedMaterial = material;
		position = transform.position;

		cachedTransform.position = position;
		cachedTransform.rotation = transform.rotation;
		cachedTransform.localScale = transform.localScale;

		velocity.y = Random.Range(minUpwardForce, maxUpwardForce);
		velocity.x = Random.Range(-maxSidewaysForce, maxSidewaysForce);
		// Combined with the per-frame scroll in DoUpdate, net z motion is -forwardForce while
		// level speed stays unchanged. With speed 20 and forwardForce 5, z shrinks by 5 per
		// second.
		velocity.z = LevelManager.Instance.Speed - forwardForce;

		rotationAxis = Random.onUnitSphere;
		rotationAngle = Random.Range(minRotAngle, maxRotAngle);

		LevelManager.Instance.RegisterFlyingObstacleDoUpdate(DoUpdate);
	}

	private void DoUpdate()
	{
		position.z -= LevelManager.Instance.Speed * Time.deltaTime;

		velocity.y -= gravity * Time.deltaTime;
		position += velocity * Time.deltaTime;

		cachedTransform.position = position;

		transform.Rotate(rotationAxis, rotationAngle * Time.deltaTime);

		if (position.y < -5f || position.z < -5f)
		{
			LevelManager.Instance.UnregisterFlyingObstacleDoUpdate(DoUpdate);
			ReturnToPool();
		}
	}
}
