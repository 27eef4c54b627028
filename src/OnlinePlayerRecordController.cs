/*
 * Shows the player's online record: a record available at once is shown straight away, and one
 * delivered later to the callback is shown at the end of a frame. Each shown record is also saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnlinePlayerRecordController : MonoBehaviour
{
	public Text win;
	public Text draw;
	public Text lose;
	public Text mwin;
	public Text win_ratio;
	public Text kills;
	public Text headshot;
	public Text survival_score;
	public Text countdown_score;

	// Use this for initialization
	void Start ()
	{
		var record = FOnPlayerRecord.requestPlayerRecord (delegate(FOnPlayerRecord.Records obj)
			{
				StartCoroutine(_setRecord(obj));
			});
		if(record != null)
		{
			setRecord (record);
		}
	}

	IEnumerator _setRecord(FOnPlayerRecord.Records record)
	{
		yield return new WaitForEndOfFrame ();
		setRecord (record);
	}

	public void setRecord(FOnPlayerRecord.Records info)
	{
		FOnPlayerRecord.saveRecord(info);

		win.text = info.win.ToString ();
		draw.text = info.draw.ToString ();
		lose.text = info.lose.ToString ();
		mwin.text = info.mwin.ToString ();
		int played = info.win + info.lose;
		// Draws are left out of the ratio: 2 wins and 1 loss give 67%, and no wins or losses give
		// 0%.
		win_ratio.text = (played == 0 ? 0 : Mathf.RoundToInt ((float)info.win / played * 100f)) + "%";
		kills.text = info.kills.ToString ();
		headshot.text = info.headshot.ToString ();
		survival_score.text = CountdownController.secondsToString(info.best_survival_time);
		countdown_score.text = info.best_countdown_score.ToString ();
	}
}
