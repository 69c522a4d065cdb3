using System.Collections.Generic;
using UnityEngine;

// The credits list: one role group per category of the credits asset, cloned from the scene's template group
public partial class cCreditsScreen
{
	public cCreditsSettings m_CreditsSettings;
	public cCreditScreenRoleGroup m_RoleGroupTemplate;

	private List<cCreditScreenRoleGroup> m_RoleGroups = new List<cCreditScreenRoleGroup>();

	private void OnEnable()
	{
		int nCount = m_CreditsSettings.m_Categories.Count;
		for (int i = 0; i < nCount; i++)
		{
			if (i >= m_RoleGroups.Count)
			{
				cCreditScreenRoleGroup group = Instantiate<cCreditScreenRoleGroup>(m_RoleGroupTemplate, m_RoleGroupTemplate.transform.parent);
				group.gameObject.SetActive(true);
				m_RoleGroups.Add(group);
			}
			m_RoleGroups[i].Setup(m_CreditsSettings.m_Categories[i]);
		}
	}
}
