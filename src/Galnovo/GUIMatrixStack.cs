/*
 * Saves and restores GUI.matrix in last-in, first-out order, so each Push must be matched by a Pop
 * after the code that changes the transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Galnovo
{
    public static class GUIMatrixStack
    {
        private const int MAX_LEVELS = 32;
        private static Stack<Matrix4x4> m_stack = new Stack<Matrix4x4>( MAX_LEVELS );
        
        /// <summary>
        /// GUI.matrixをプッシュする
        /// </summary>
        public static void Push ()
        {
            // With 32 matrices already stored, the push is skipped with no signal to the caller.
            if( m_stack.Count < MAX_LEVELS )//積方の深さ
            m_stack.Push(GUI.matrix);
        }
        
        /// <summary>
        /// プッシュしたGUI.matrixを取り出す
        /// </summary>
        /// <returns>取り出して反映したGUI.matrix</returns>
        public static Matrix4x4 Pop ()
        {
            // Popping an empty stack throws InvalidOperationException.
            GUI.matrix = m_stack.Pop();
            return GUI.matrix;
        }
        
    }
}
