/*
 * Shows both dropdowns' selected indices in a text label when the button is clicked, or an error
 * when the placeholder dropdown has no selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownSample : MonoBehaviour
{
	// Fields are assigned via Inspector
	[SerializeField] private TMPro.TextMeshProUGUI text;
	[SerializeField] private TMPro.TMP_Dropdown dropdownWithoutPlaceholder;
	[SerializeField] private TMPro.TMP_Dropdown dropdownWithPlaceholder;
		
	public void OnButtonClick()
	{
		// A value of -1 on the placeholder dropdown means nothing is chosen yet.
		text.text = dropdownWithPlaceholder.value > -1 ? 
			"Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : 
			"Error: Please make a selection";
	}
}
