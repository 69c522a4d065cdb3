using UnityEngine;

//Create a PropertyAttribute class to reference
public class EnumFlagAttribute : PropertyAttribute
{

    /// <summary>
    /// Columns to lay the flags out in. Stored as given and not checked.
    /// </summary>
    public int columnCount;

    public EnumFlagAttribute(int columns)
    {
        columnCount = columns;
    }
}
