// Stand-in for Unity's UnityEngine.SerializeField attribute.
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute
	{
	}
}
