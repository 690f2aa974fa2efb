// Stand-in for Unity's UnityEngine.CapsuleCollider.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		[SerializeField]
		Vector3 m_Center;
		[SerializeField]
		float m_Radius = 0.5f;
		[SerializeField]
		float m_Height = 2f;
		[SerializeField]
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		/// <summary>0, 1, 2: the X, Y or Z axis.</summary>
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		/// <summary>
		/// The ray's first entry into the capsule in world space (its radius scaled by the largest
		/// axis): into its side between the ends of its segment, or into the sphere at either end.
		/// </summary>
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return false;
			}
			Vector3 scale = transform.lossyScale;
			float r = m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			Vector3 axis = m_Direction == 0 ? Vector3.right : m_Direction == 2 ? Vector3.forward : Vector3.up;
			float half = Mathf.Max(m_Height * 0.5f - m_Radius, 0f);
			Vector3 start = transform.TransformPoint(m_Center - axis * half), end = transform.TransformPoint(m_Center + axis * half);
			Vector3 e = end - start, w = ray.origin - start, d = ray.direction;
			float ee = Vector3.Dot(e, e), de = Vector3.Dot(d, e), dw = Vector3.Dot(d, w), ew = Vector3.Dot(e, w);
			float distance = float.MaxValue;
			float qa = ee - de * de, qb = ee * dw - ew * de, qh = qb * qb - qa * (ee * Vector3.Dot(w, w) - ew * ew - r * r * ee);
			if (qa > 1e-6f && qh >= 0f)
			{
				float t = (-qb - Mathf.Sqrt(qh)) / qa, along = ew + t * de;
				if (t >= 0f && along > 0f && along < ee)
				{
					distance = t;
				}
			}
			foreach (Vector3 center in new[] { start, end })
			{
				Vector3 oc = ray.origin - center;
				float b = Vector3.Dot(d, oc), h = b * b - Vector3.Dot(oc, oc) + r * r;
				if (h >= 0f && -b - Mathf.Sqrt(h) >= 0f)
				{
					distance = Mathf.Min(distance, -b - Mathf.Sqrt(h));
				}
			}
			if (distance == float.MaxValue || distance > maxDistance)
			{
				return false;
			}
			hitInfo = new RaycastHit { distance = distance };
			return true;
		}
	}
}
