/*
 * Holds an integer emotion value that other code sets and reads through the Emotion property.
 */
using UnityEngine;
using Galnovo;

public class InterrogatorySounds : MonoBehaviour
{
    private int m_iEmotion;

    public int Emotion
    {
        get
        {
            return m_iEmotion;
        }
        set
        {
            m_iEmotion = value;
        }
    }
}
