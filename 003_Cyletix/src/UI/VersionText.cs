/*
 * At Start, shows the application version with a prefix and suffix in a TextMeshPro text.
 */
using UnityEngine;
using TMPro;

namespace Cyletix.UI
{
	public class VersionText : MonoBehaviour
	{

		[SerializeField]
		string prefix="v";
		[SerializeField]
		string suffix="";
		void Start()
		{
			GetComponent<TMP_Text>().text = prefix + Application.version+suffix;
		}
	}
}
