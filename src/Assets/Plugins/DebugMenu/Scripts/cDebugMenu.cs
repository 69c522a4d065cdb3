using System;
using System.Collections.Generic;
using System.Reflection;

public enum eDebugMenuType
{
	ACTION,
}

// Marks a field to show in the debug menu under a category. The optional value is the control's extra setting.
[AttributeUsage(AttributeTargets.Field)]
public class DebugMenuFieldAttribute : Attribute
{
	public string m_sCategory;
	public string m_sName;
	public object m_Value;

	public DebugMenuFieldAttribute(string category, string name, object value = null)
	{
		m_sCategory = category;
		m_sName = name;
		m_Value = value;
	}
}

// Marks a method the debug menu can call
[AttributeUsage(AttributeTargets.Method)]
public class DebugMenuMethodAttribute : Attribute
{
	public string m_sCategory;
	public string m_sName;
	public eDebugMenuType m_eType;

	public DebugMenuMethodAttribute(string category, string name, eDebugMenuType type)
	{
		m_sCategory = category;
		m_sName = name;
		m_eType = type;
	}
}

// The debug menu's registry: every field and method shown, grouped by category
public static class cDebugMenu
{
	public class cEntry
	{
		public string m_sName;
		public MemberInfo m_Member;
		public object m_Target;
	}

	public static Dictionary<string, List<cEntry>> m_Categories = new Dictionary<string, List<cEntry>>();

	// Registers the [DebugMenuField]/[DebugMenuMethod] members of the class; with bAll, its other public fields too
	public static void AddDebugClass(Type type, object target, bool bAll)
	{
		foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			DebugMenuFieldAttribute field = member.GetCustomAttribute<DebugMenuFieldAttribute>();
			DebugMenuMethodAttribute method = member.GetCustomAttribute<DebugMenuMethodAttribute>();
			if (field != null)
			{
				Add(field.m_sCategory, field.m_sName, member, target);
			}
			else if (method != null)
			{
				Add(method.m_sCategory, method.m_sName, member, target);
			}
			else if (bAll && member is FieldInfo && ((FieldInfo)member).IsPublic)
			{
				Add(type.Name, member.Name, member, target);
			}
		}
	}

	private static void Add(string category, string name, MemberInfo member, object target)
	{
		if (!m_Categories.ContainsKey(category))
		{
			m_Categories[category] = new List<cEntry>();
		}
		m_Categories[category].RemoveAll(entry => entry.m_Member == member && entry.m_Target == target);
		m_Categories[category].Add(new cEntry { m_sName = name, m_Member = member, m_Target = target });
	}
}
