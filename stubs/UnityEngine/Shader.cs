// Stand-in for Unity's UnityEngine.Shader: a named handle, nothing is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader { name = name };
				s_Found[name] = shader;
			}
			return shader;
		}
	}
}
