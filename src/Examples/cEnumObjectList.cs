using UnityEngine;
using System.Collections.Generic;

namespace Examples
{
	public class cEnumObjectList : MonoBehaviour
	{
		public List<cEnumObject> m_EnumObjectList = new List<cEnumObject>();

		public enum eTestEnum
		{
			FIRST_TEST,
			SECOND_TEST,
			THIRD_TEST,
			/// <summary>
			/// COUNT must stay last, because its value is the number of real entries.
			/// </summary>
			COUNT,		// use count to work out the max number of values in the enum
		}

		void Awake()
		{
			// Updates the list to add or delete items based on the enum count
			ResizeList();
		}

		/// <summary>
		/// Trims from the end or appends defaults, so the list ends up with exactly one entry per
		/// enum value, with the index matching the enum.
		/// </summary>
		public void ResizeList()
		{
			// get the number of enums in the list from the type
			int iMaxEnums = (int)eTestEnum.COUNT;

			// match our list with the number of enums
			if( m_EnumObjectList.Count > iMaxEnums )
			{
				while( m_EnumObjectList.Count > iMaxEnums )
				{
					// remote items if they're over
					m_EnumObjectList.RemoveAt( m_EnumObjectList.Count - 1 );
				}
			}
			else if( m_EnumObjectList.Count < iMaxEnums )
			{
				while( m_EnumObjectList.Count < iMaxEnums )
				{
					// add items if they're missing
					m_EnumObjectList.Add( new cEnumObject() );
				}
			}
		}
	}
}
