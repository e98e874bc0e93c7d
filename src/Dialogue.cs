/*
 * A dialogue node holding a sentence string ID, its child nodes (picked by choice index) and an
 * optional feedback string. GetNode indexes the list directly, so an index outside it throws.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Dialogue", menuName = "Dialogue")]
public class Dialogue : ScriptableObject {
	[Header("•Sentence String ID")]
	public string sentence;
	[Header("•Sequence Nodes")]
	public List<Dialogue> nodes;
	[Header("•Sentence Feedback")]
	public string onFinishFeedback;

	public Dialogue GetNode(int index) {
		return nodes[index];
	}
}
