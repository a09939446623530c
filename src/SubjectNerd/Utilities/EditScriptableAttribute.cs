/*
 * Marker property attribute with no settings and no data.
 */
using UnityEngine;

namespace SubjectNerd.Utilities
{
    public class EditScriptableAttribute : PropertyAttribute
    {
        public EditScriptableAttribute()
        {
        }
    }
}
