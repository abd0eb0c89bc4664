/*
 * Swaps this GameObject's UISprite among a list of sprite names: ChangeTexture wraps its index by
 * the list size (7 with 5 names picks index 2), and FillWith copies another pattern's list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITexturePattern : MonoBehaviour{	
	
		[SerializeField] private GameObject m_keysOwner;	
	
		public List<string> m_sTextureName = new List<string>(){}	;
	
		public void ChangeTexture(int iNum){
			if (m_sTextureName.Count > 0)
			{
	            iNum %= m_sTextureName.Count;
            	UISprite main = GetComponent<UISprite>();
            	
				if (main){				
					GetComponent<UISprite>().spriteName = m_sTextureName[iNum];				}
	        }
		}			
		
		public void FillWith(UITexturePattern other)
		{
			if (other != null)
			{
				m_sTextureName.Clear();
				for (int i= 0, j = other.m_sTextureName.Count; i< j;i++){	
					m_sTextureName.Add(other.m_sTextureName[i]);			}	
			}
		}	
	}
