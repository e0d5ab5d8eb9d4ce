/*
 * Shows one leaderboard row from its Score and, when the score can be edited, lets the player type
 * a name and organization; Update copies the Score into the labels every frame, so values set by
 * the input callbacks appear on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScoreDisplay : MonoBehaviour
{
	public Text LabelPosition = null;
	public Text LabelName = null;
	public Text LabelScore = null;
	public Text LabelOrg = null;
	public InputField InputName = null;
	public InputField InputOrg = null;
	public GameObject NameEdit = null;
	public GameObject OrgEdit = null;

	public Score score = new Score();

	public string DefaultName = "Jamie Sample";
	public string DefaultOrg  = "Example Society";

	// Use this for initialization
	void Start ()
	{
		InputName.gameObject.SetActive ( score.can_edit );
		InputOrg.gameObject.SetActive  ( score.can_edit );
	}

	// Update is called once per frame
	void Update ()
	{
		LabelPosition.text = string.Format("{0}", score.position);
		LabelName.text     = score.name;
		LabelScore.text    = string.Format("{0}", score.score);
		LabelOrg.text      = score.organization;

		NameEdit.SetActive(score.can_edit);
		OrgEdit.SetActive(score.can_edit);
	}

	public void OnNameEntered(string name)
	{
		// An empty or null entry falls back to the default, so the row never shows a blank name;
		// the input field is then hidden.
		if ( string.IsNullOrEmpty(name) )
		{
			name = DefaultName;
		}

		score.name = name;
		InputName.gameObject.SetActive(false);
	}
	
	public void OnOrgEntered(string org)
	{
		if ( string.IsNullOrEmpty(org) )
		{
			org = DefaultOrg;
		}

		score.organization = org;
		InputOrg.gameObject.SetActive(false);
	}



}
