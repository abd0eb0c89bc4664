/*
 * Carries an array of UnityEngine objects.
 */
using UnityEngine;

namespace Galnovo
{
    public class SelectionBakingParam
    {
        /// <summary>
        /// Object resolves to UnityEngine.Object through the using directive.
        /// </summary>
        public Object[] objs;
    }

} 
