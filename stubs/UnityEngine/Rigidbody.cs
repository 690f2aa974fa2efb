// Stand-in for Unity's UnityEngine.Rigidbody: forces change the velocity; with no physics world nothing moves.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		/// <summary>
		/// Fixed at Unity's default step, which in Unity can be changed through
		/// Time.fixedDeltaTime.
		/// </summary>
		const float FixedDeltaTime = 0.02f;

		[SerializeField]
		float m_Mass = 1f;
		[SerializeField]
		bool m_IsKinematic;
		[SerializeField]
		bool m_UseGravity = true;

		public Vector3 velocity { get; set; }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (m_IsKinematic)
			{
				return;
			}
			// Velocity changes at once here; Unity applies forces at the next physics step.
			switch (mode)
			{
				case ForceMode.Force: velocity += force * FixedDeltaTime / m_Mass; break;
				case ForceMode.Acceleration: velocity += force * FixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / m_Mass; break;
				default: velocity += force; break;
			}
		}
	}
}
