/*
 * Keeps three separate color stacks so GUI.backgroundColor, GUI.color and GUI.contentColor can
 * each be changed and later restored in nested order. Push saves the current value on the stack
 * chosen by the STACK value and can also set a new color. Pop writes the latest saved value back.
 * The stacks belong to each instance, so a Pop must use the same instance and STACK value as its
 * Push.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Galnovo
{
    //GUI.colorはGUI全体の色を変える
    //GUI.backgroundColorはWindowやButtonにかかっている背景の色を変える
    //GUI.contentColorは文字に対して色を変える
    //GUIColorStackはGUIにかかってる色を保存しておいて、元の状態に戻すのに使う
    public class GUIColorStack
    {
        public enum STACK
        {
            BG, //背景色
            COLOR,//テキスト等
            CONTENT,//アイコンなど
        }
        
        /// <summary>
        /// Per-stack limit, so each of the three stacks can hold up to 32 colors on its own.
        /// </summary>
        private const int MAX_STACK = 32;
        
        
        //0がBG,1がCOLOR,2がCONTENT
        Stack<Color>[] m_stacks = 
        new Stack<Color>[] {
            new Stack<Color>(), 
            new Stack<Color>(), 
            new Stack<Color>() 
        };
        
        /// <summary>
        /// Uses the enum's integer value as the array index, so the order of STACK must match the
        /// order of m_stacks.
        /// </summary>
        private Stack<Color> this[ STACK id ]
        {   get{return m_stacks[ (int)id ];}    }
        
        
        /// <summary>
        /// スタックを全て削除
        /// </summary>
        public void Clear ()
        {
            // Only empties the saved values; the current GUI colors stay as they are.
            this[ STACK.BG ].Clear ();
            this[ STACK.COLOR ].Clear ();
            this[ STACK.CONTENT ].Clear ();
        }
        
        /// <summary>
        /// 元の色をスタックにつんで、色を変更する
        /// </summary>
        /// <returns>成功したらtrue:失敗したらfalse</returns>
        /// <param name="color">変更する色</param>
        public bool Push( STACK stackID, Color color )
        {
            Stack<Color> stack = this[ stackID ];
            
            // A full stack returns false and leaves the GUI color unchanged.
            if( stack.Count < MAX_STACK )
            {
                switch( stackID )
                {
                case STACK.BG://背景色
                    // The old color must be saved before it is assigned; in the reverse order the
                    // stack would hold the new color, and Pop could not restore the old one.
                    stack.Push( GUI.backgroundColor );//色を保存
                    GUI.backgroundColor = color;//色を変更
                    //背景色が有効なものすべて
                    break;
                case STACK.COLOR://テクスチャやテキスト
                    stack.Push( GUI.color );
                    GUI.color = color;
                    //トランスフォームを含む色が有効なすべて
                    break;
                case STACK.CONTENT://アイコンや文字
                    stack.Push( GUI.contentColor );
                    GUI.contentColor = color;
                    //テキストが有効なものすべて
                    break;
                    default: return false;
                }
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// 元の色をスタックに積むだけ
        /// </summary>
        /// <returns>成功trueで失敗false</returns>
        public bool Push( STACK stackID )
        {
            // Saves the current value without changing it, so the caller can set the GUI color
            // directly and still restore it with Pop.
            Stack<Color> stack = this[ stackID ];
            
            if( stack.Count < MAX_STACK )
            {
                switch( stackID )
                {
                case STACK.BG:
                    stack.Push( GUI.backgroundColor );
                    break;
                case STACK.COLOR:
                    stack.Push( GUI.color );
                    break;
                case STACK.CONTENT:
                    stack.Push( GUI.contentColor );
                    break;
                    default: return false;
                }
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// スタックに積んだ元の色の情報を取り出して、反映させる
        /// </summary>
        /// <returns>成功ならtrue:失敗ならfalse</returns>
        public bool Pop( STACK stackID )
        {
            Stack<Color> stack = this[ stackID ];
            
            // An empty stack returns false and leaves the GUI color unchanged instead of throwing,
            // unlike GUIMatrixStack.Pop.
            if( stack.Count > 0 )
            {
                switch( stackID )
                {
                case STACK.BG:
                    GUI.backgroundColor = stack.Pop();
                    break;
                case STACK.COLOR:
                    GUI.color = stack.Pop();
                    break;
                case STACK.CONTENT:
                    GUI.contentColor = stack.Pop();
                    break;
                    default: return false;
                }
                return true;
            }
            
            return false;
        }
    }
}
