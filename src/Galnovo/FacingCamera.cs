/*
	//使い方
	１．ポップアップを常にカメラの方に伴って作成
      add FacingCamra.cs
*/
using UnityEngine;



namespace Galnovo
{
    public class FacingCamera : MonoBehaviour
    {
        
        private GameObject m_object;

        public FacingCamera() : base () { } 
        
        void Awake () 
        {
            // Cached once so Update reuses the field rather than reading the gameObject property
            // every frame.
            m_object = gameObject;
        }
        
        void Update () 
        {
            // Copying the main camera's rotation each frame keeps the object aligned with the
            // view.
            m_object.transform.rotation = Camera.main.transform.rotation;
        }
    }
}
