// Stand-in for Unity's UnityEngine.Renderer: holds its materials, draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		bool m_Enabled = true;
		[SerializeField]
		Material[] m_Materials = new Material[0];

		/// <summary>The copies this renderer made of its shared materials, as Unity does on material/materials.</summary>
		[System.NonSerialized]
		System.Collections.Generic.List<Material> m_Instances;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return Own(0); }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length || i == 0; i++)
				{
					Own(i);
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		/// <summary>Replaces shared material i by this renderer's own copy, once (a blank material when there is none).</summary>
		Material Own(int i)
		{
			if (i >= m_Materials.Length)
			{
				m_Materials = new Material[] { new Material() };
			}
			Material m = m_Materials[i];
			if (m_Instances == null)
			{
				m_Instances = new System.Collections.Generic.List<Material>();
			}
			if (m != null && !m_Instances.Contains(m))
			{
				m_Materials = (Material[])m_Materials.Clone();
				m_Materials[i] = m = new Material(m) { name = m.name + " (Instance)" };
				m_Instances.Add(m);
			}
			return m;
		}
	}
}
