// Stand-in for Unity's UnityEngine.HideInInspector attribute.
using System;

namespace UnityEngine
{
	public sealed class HideInInspector : Attribute
	{
	}
}
