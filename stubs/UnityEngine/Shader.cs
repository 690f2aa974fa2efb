// Stand-in for Unity's UnityEngine.Shader: a named handle, nothing is compiled.
namespace UnityEngine
{
	public class Shader : Object
	{
	}
}
