using UnityEngine;

/*
 * The widgets of a deduction slot on the brain board: the arrows to the next slot (default and
 * validated), the question, the answer and the item.
 */
public class BrainDeductionItem : MonoBehaviour
{
	public GameObject DefaultNext;
	public GameObject ValidNext;
	public GameObject DefaultAnswer;
	public GameObject DefaultQuestion;
	public GameObject Item;
}
