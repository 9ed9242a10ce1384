/*
 * Writes the end-of-level summary into one text: the result line, then stars added one at a time
 * with 0.3 s pauses, then lines for an opened level, a new best and the tools won. Show is a
 * coroutine, so its delays happen only when it runs as one.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Finished : MonoBehaviour
{
	public TextMesh text;
	
	// The stars won appear one after another, then what the finish brought.
	public virtual IEnumerator  Show( bool result,  bool openNew,  bool newBest,  int stars,  int nb,  int ns)
	{
		text.text = Trl.Get(result ? "tCleared" : "tNoMoves");
		for (int i = 0; i < stars; i++)
		{
			yield return new WaitForSeconds(0.3f);
			// The first star starts a new line and later stars join it, so 3 stars add "\n***".
			text.text += (i == 0 ? "\n" : string.Empty) + "*";
		}
		if (openNew) text.text += "\n" + Trl.Get("tOpened");
		if (newBest) text.text += "\n" + Trl.Get("tNewBest");
		if (nb > 0) text.text += "\n" + Trl.Get("tBombs") + " +" + nb;
		if (ns > 0) text.text += "\n" + Trl.Get("tSwaps") + " +" + ns;
	}
}
