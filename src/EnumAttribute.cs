using UnityEngine;

/**
 * An attribute to be attached to enum variables. This allows us to control how the enum
 * will be displayed in the unity inspector in edit mode.
 */
public class EnumAttribute : PropertyAttribute
{
    public EnumAttribute()
    {
    }
}
