// Stand-in for Unity's UnityEngine.ExecuteInEditMode attribute.
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
