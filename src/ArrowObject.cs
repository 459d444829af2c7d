using UnityEngine;
using TableHeader;

/// <summary>
/// A pooled arrow: loaded with the look of an arrow item, flown by its rigidbody, cleared back to
/// the pool's transform.
/// </summary>
public class ArrowObject : MonoBehaviour
{
	public delegate void delegateArrowLoading(ArrowObject arrow);

	public Rigidbody RigidBody { get; private set; }
	public TableHeader_ArrowResource Data { get; private set; }

	void Awake()
	{
		RigidBody = GetComponent<Rigidbody>();
		if (RigidBody == null)
			RigidBody = gameObject.AddComponent<Rigidbody>();
	}

	// use_alternative picks the second look of the arrow (its name with the "_B" suffix).
	public void Load(TableHeader_ArrowResource data, delegateArrowLoading callback, bool use_alternative)
	{
		Data = data;
		name = use_alternative ? data.ResourceName + AimHelper.str_ext_motion : data.ResourceName;
		gameObject.SetActive(true);
		if (callback != null)
			callback(this);
	}

	public void Clear(Transform parent)
	{
		Data = null;
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		RigidBody.velocity = Vector3.zero;
		RigidBody.angularVelocity = Vector3.zero;
		gameObject.SetActive(false);
	}
}
