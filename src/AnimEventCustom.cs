/*
 * Animation event receiver that reads a MAIN parameter from the event string as a float, then
 * starts stain diffusion on the inkAnim of one named scene object.
 */
using UnityEngine;
using Galnovo;

public class AnimEventCustom : AnimEvent
{
	public AnimEventCustom()
		:base()
	{

	}

    	public void Stain(AnimationEvent animEvent)
    	{
        		FxCommand animEventCommand = new FxCommand(animEvent.stringParameter);
        		FxCommand.Param main = animEventCommand.GetParam("MAIN");
        		string valueStr = main.Value;
		 
        		float stainValue = 1.5f;
        		float.TryParse(valueStr, out stainValue);
		 
        		GameObject.Find ("whi4_puz_01_chiffon").GetComponent<inkAnim> ().StartStainDiffusion (stainValue);
    	}
}
