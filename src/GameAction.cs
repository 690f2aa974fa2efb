using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One action of a tutorial or special event step. DoAction starts it; OnActionDone is raised once it
/// has finished. Named game events reach waiting actions through DispatchEvent.
/// </summary>
public abstract class GameAction
{
	private const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public event Action OnActionDone;

	/// <summary>
	/// Raised for every dispatched event with its name and value (0 when none is given).
	/// </summary>
	protected static event Action<string, int> OnEventDispatched;

	public static void DispatchEvent(string eventName)
	{
		DispatchEvent(eventName, 0);
	}

	public static void DispatchEvent(string eventName, int value)
	{
		if(OnEventDispatched != null)
			OnEventDispatched(eventName, value);
	}

	public abstract void DoAction();

	public virtual void Dispose()
	{
	}

	protected void ActionDone()
	{
		if(OnActionDone != null)
			OnActionDone();
	}

	/// <summary>
	/// Sets a field or property by name, private ones and those of base classes included.
	/// </summary>
	protected static void SetMember(object target, string memberName, object value)
	{
		FieldInfo field = FindField(target.GetType(), memberName);
		if(field != null)
			field.SetValue(target, value);
		else
			target.GetType().GetProperty(memberName, MEMBER_FLAGS).SetValue(target, value, null);
	}

	protected static object GetMember(object target, string memberName)
	{
		FieldInfo field = FindField(target.GetType(), memberName);
		if(field != null)
			return field.GetValue(target);
		return target.GetType().GetProperty(memberName, MEMBER_FLAGS).GetValue(target, null);
	}

	private static FieldInfo FindField(Type type, string fieldName)
	{
		for(; type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(fieldName, MEMBER_FLAGS);
			if(field != null)
				return field;
		}
		return null;
	}

	/// <summary>
	/// The object named objectName in root's hierarchy (root included), or in the scene when root is
	/// null.
	/// </summary>
	protected static Transform FindObject(GameObject root, string objectName)
	{
		if(root == null)
			return GameObject.Find(objectName).transform;
		return FindInHierarchy(root.transform, objectName);
	}

	private static Transform FindInHierarchy(Transform parent, string objectName)
	{
		if(parent.name == objectName)
			return parent;
		for(int i = 0; i < parent.childCount; i++)
		{
			Transform found = FindInHierarchy(parent.GetChild(i), objectName);
			if(found != null)
				return found;
		}
		return null;
	}
}
