// Stand-in for EZ GUI's SpriteText: a text label component (plain string, colour, hide).
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public float characterSize = 1f;
	[SerializeField] bool hidden;

	public string Text { get { return text; } set { text = value ?? ""; } }
	public void SetCharacterSize(float size) { characterSize = size; }
	public void Hide(bool tf) { hidden = tf; }
	public bool IsHidden() { return hidden; }
	// Frees the label's mesh: nothing is shown any more.
	public void Delete() { text = ""; }
}
