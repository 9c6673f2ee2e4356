/*
 * Shows story text in a speech panel that switches between three child layouts: a dialogue with a
 * portrait, a monologue and a title. Each text is split on '|' into pages. StartStory runs a
 * coroutine that shows each entry and then waits until ButtonNext raises the next flag. Done fires
 * after the last entry, or from OnCloseUI if the panel closes first. A number passed to
 * SetDialogue drives a counting label, particle bursts, a sound and a colour fade once the last
 * page finishes typing. ButtonNext first completes any typing in progress, then advances the page,
 * then either signals the coroutine or closes the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAsset;

public class UI_Speech : MonoBehaviour
{
	/// <summary>
	/// LEFT and RIGHT put the portrait and text on that side, SHAKE shakes the text, and NONE or
	/// anything else uses the centred dialogue layout.
	/// </summary>
	public enum TextScreenEffect
	{
		NONE,
		SHAKE,
		LEFT,
		RIGHT,
	}

	private Transform set_monologue;
	private Transform set_dialogue;
	private Transform set_title;
	private Transform set_ef;

	/// <summary>
	/// The layout now shown; RefreshText, Skip and ButtonNext treat its first child as the text
	/// label.
	/// </summary>
	private Transform set_current;

	public CutSceneReader cutSceneReaders;
	public System.Action Done;
	public System.Action<string, string> speechDone;
	private bool storyMode = false;
	/// <summary>
	/// Set just before the coroutine calls Done, so OnCloseUI does not call it a second time.
	/// </summary>
	private bool isAllDone = false;

	public Transform set_button;
	/// <summary>
	/// While true, ButtonNext finishes the typing instead of advancing; RefreshText sets it and
	/// TypeFinish clears it.
	/// </summary>
	public bool typeEnable = false;

	public AudioClip sfx_negotiation_percent;

	void Awake()
	{
		Transform tr = transform;
		set_monologue = tr.Find("set_monologue");
		set_dialogue = tr.Find("set_dialogue");
		set_title = tr.Find("set_title");
		set_ef = tr.Find("set_etc");
		cutSceneReaders = tr.GetComponent<CutSceneReader>();
	}

	/// <summary>
	/// Clearing finishEf means a new result count must finish before ButtonNext can close the
	/// panel.
	/// </summary>
	private void OnStartUI()
	{
		finishEf = false;
		set_button.gameObject.SetActive(false);
		set_ef.gameObject.SetActive(false);
	}

	private void OnCloseUI()
	{
		// Notifies the caller when the panel closes before the story coroutine reached its end.
		if (Done != null && isAllDone == false)
		{
			Done();
		}
	}

	public void StartStory(List<T_Story_Trigger_Table> _stories, System.Action _done,System.Action<string,string> _speechDone)
	{
		storyMode = true;
		isAllDone = false;
		Done = _done;
		speechDone = _speechDone;
		StartCoroutine(StartStory_Coroutine(_stories));
	}

	/// <summary>
	/// Raised by ButtonNext on a story entry's last page, then consumed and reset by the coroutine.
	/// </summary>
	private bool next = false;
	private bool finishEf = false;
	/// <summary>
	/// The position arrays use index 0 for LEFT, 1 for RIGHT and 2 for centred; dialogueTextSize
	/// uses 0 for both sides and 1 for centred.
	/// </summary>
	public int[] dialogueTextSize = new int[2];
	public Vector3[] dialogueTextPos = new Vector3[3];
	public Vector3[] dialogueTextBgPos = new Vector3[3];
	public Vector3[] nameTextPos = new Vector3[3];

	string oldTexResName = string.Empty;
	private IEnumerator StartStory_Coroutine(List<T_Story_Trigger_Table> _stories)
	{
		// Holds the previous dialogue's portrait name after the MAIN mapping, so consecutive lines
		// by one speaker skip the fade and reactivation.
		string befroreTexName = string.Empty;
		for (int i = 0; i < _stories.Count; i++)
		{
			string txt = Localization.Get(_stories[i].ID + "_text");

			TextScreenEffect screenEf = TextScreenEffect.NONE;
			// Unknown effect strings, including an empty one, leave NONE.
			switch (_stories[i]._scene_effect)
			{
				case "SHAKE": screenEf = TextScreenEffect.SHAKE; break;
				case "LEFT": screenEf = TextScreenEffect.LEFT; break;
				case "RIGHT": screenEf = TextScreenEffect.RIGHT; break;
			}

			switch (_stories[i]._action_type)
			{
				case "DIALOGUE":
					{
						string name = Localization.Get(_stories[i].ID + "_name");
						// A name containing MAIN anywhere is replaced whole by the player's
						// nickname.
						if (name.Contains("MAIN"))
						{
							name = VGameData.VUserManager.Instance.GetNickName();
						}

						Texture2D tex = null;

						string portraitName = _stories[i]._res_name;
						if(oldTexResName != portraitName)
						{
							oldTexResName = portraitName;
						}

						if(portraitName.Contains("MAIN"))
						{
							// Sex values other than the two listed keep the portrait name
							// unchanged.
							switch(VGameData.VUserManager.Instance.GetSexType())
							{
								case (int)VGameData.eGob.GOB_BOY:
									portraitName = "CHA_Vampire1";
									break;
								case (int)VGameData.eGob.GOB_GIRL:
									portraitName = "CHA_Vampire1_W";
									break;
							}
						}
						
						tex = Resources.Load("Portrait/" + portraitName) as Texture2D;

						bool refreshFX = true;
						// For portraits A, A, B the first A refreshes because i is 0, the second
						// does not, and B does.
						if(i > 0 && befroreTexName == portraitName)
						{
							refreshFX = false;
						}
						
						befroreTexName = portraitName;
						SetDialogue(tex, txt, name, _stories[i]._font_size, screenEf, refreshFX);
					}
					// Receives the raw _res_name, before any MAIN portrait mapping.
					if (speechDone != null)
						speechDone(_stories[i]._res_name, _stories[i]._param_1);
					break;
				case "MONOLOGUE":
					SetMonologue(txt, screenEf, _stories[i]._font_size);
					break;
				case "TITLE":
					GameManager.Instance.SetUICamBloomTween(1f, 2.5f);
					SetTitle(txt, screenEf, _stories[i]._font_size);
					break;
				default:
					Debug.LogError("not input type :" + _stories[i]._action_type); break;
			}

			// Waits a frame at a time until the player advances past this entry's last page.
			while (next == false)
			{
				yield return null;
			}

			next = false;
		}//for i;

		if (Done != null)
		{
			isAllDone = true;
			Done();
		}
	}

	/// <summary>
	/// Starts the colour at clear and lerps it toward white by 6×deltaTime of the remaining gap
	/// each frame for about one second, then snaps it to white.
	/// </summary>
	private IEnumerator TweenAlpha(Material _material)
	{
		float delay = 1;
		_material.SetColor(Hash.shader_color, Color.clear);
		Color targetColor = Color.white;
		Color color = _material.GetColor(Hash.shader_color);
		while (delay > 0)
		{
			delay -= Time.deltaTime;
			color = Color.Lerp(color, targetColor, Time.deltaTime * 6f);
			_material.SetColor(Hash.shader_color, color);
			yield return null;
		}
		_material.SetColor(Hash.shader_color, targetColor);
	}

	/// <summary>
	/// A _numEf of zero or more enables the result effect after the last page; the default of -1
	/// disables it.
	/// </summary>
	public void SetDialogue(Texture _tex, string _txt, string _name, int _font_size, TextScreenEffect _ef = TextScreenEffect.NONE, bool refreshFX = true, float _numEf = -1f)
	{
		set_dialogue.gameObject.SetActive(true);
		set_monologue.gameObject.SetActive(false);
		set_title.gameObject.SetActive(false);
		set_ef.gameObject.SetActive(false);

		set_current = set_dialogue;

		Transform trans = set_dialogue.Find("img");
		Transform name = set_dialogue.GetChild(1);
		Transform context = set_dialogue.GetChild(0);
		Transform bg = set_dialogue.Find("bg");
		UILabel label = context.GetComponent<UILabel>();

		// Only one branch runs, so text containing MAIN never gets {GENDER_NAME} replaced.
		if (_txt.Contains("MAIN"))
		{
			string nickName = VGameData.VUserManager.Instance.GetNickName();
			_txt = _txt.Replace("{FAKE_MAIN}", nickName).Replace("{MAIN}", nickName);
		}
		else if (_txt.Contains("GENDER_NAME"))
		{
			_txt = _txt.Replace("{GENDER_NAME}", Localization.Get(
				VGameData.VUserManager.Instance.GetSexType() == (int)VGameData.eGob.GOB_BOY ? "Male":"Female"));
		}

		set_dialogue.GetChild(1).GetComponent<UILabel>().text = _name;

		// Without a texture, the portrait and the layout positions stay as the previous entry left
		// them.
		if (_tex != null)
		{
			trans.GetComponent<MeshRenderer>().material.mainTexture = _tex;
			switch (_ef)
			{
				case TextScreenEffect.LEFT:
					// The portrait is given an origin and a target 100 units inward, from -400 to
					// -300 here.
					trans.GetComponent<MoveTargetPos>().SetOriginPos(new Vector3(-400, 336, 0));
					trans.GetComponent<MoveTargetPos>().targetPos = new Vector3(-300, 336, 0);
					label.width = dialogueTextSize[0];
					context.transform.localPosition = dialogueTextPos[0];
					bg.transform.localPosition = dialogueTextBgPos[0];
					bg.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
					name.transform.localPosition = nameTextPos[0];
					if(refreshFX)
					{
						StartCoroutine(TweenAlpha(trans.GetComponent<MeshRenderer>().material));
					}
					break;
				case TextScreenEffect.RIGHT:
					trans.GetComponent<MoveTargetPos>().SetOriginPos(new Vector3(400, 336, 0));
					trans.GetComponent<MoveTargetPos>().targetPos = new Vector3(300, 336, 0);
					label.width = dialogueTextSize[0];
					context.transform.localPosition = dialogueTextPos[1];
					bg.transform.localPosition = dialogueTextBgPos[1];
					bg.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
					name.transform.localPosition = nameTextPos[1];
					if(refreshFX)
					{
						StartCoroutine(TweenAlpha(trans.GetComponent<MeshRenderer>().material));
					}
					break;
				default:
					// The centred case sets only the origin and leaves the previous target.
					trans.GetComponent<MoveTargetPos>().SetOriginPos(new Vector3(0, 336, 0));
					label.width = dialogueTextSize[1];
					context.transform.localPosition = dialogueTextPos[2];
					bg.transform.localPosition = dialogueTextBgPos[2];
					bg.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
					name.transform.localPosition = nameTextPos[2];
					break;
			}

			if(refreshFX)
			{
				// Only on refresh, so a repeated speaker's portrait is not reactivated.
				GameManager.Instance.InitActiveGameObject(trans.gameObject);
			}
		}

		// Stored before the text is shown, because TypeFinish reads negoNum when typing ends.
		negoNum = _numEf;
		set_ef.gameObject.SetActive(false);
		SetContext(_txt);
		RefreshText(set_current.GetChild(0), _ef, _font_size);
	}

	public void SetMonologue(string _txt, TextScreenEffect _ef, int _font_size)
	{
		// Unlike SetDialogue, this neither hides set_ef nor replaces {GENDER_NAME}.
		set_dialogue.gameObject.SetActive(false);
		set_monologue.gameObject.SetActive(true);
		set_title.gameObject.SetActive(false);

		if (_txt.Contains("MAIN"))
		{
			string nickName = VGameData.VUserManager.Instance.GetNickName();
			_txt = _txt.Replace("{FAKE_MAIN}", nickName).Replace("{MAIN}", nickName);
		}

		set_current = set_monologue;
		SetContext(_txt);
		RefreshText(set_current.GetChild(0), _ef, _font_size);
	}

	public void SetTitle(string _txt, TextScreenEffect _ef, int _font_size)
	{
		set_dialogue.gameObject.SetActive(false);
		set_monologue.gameObject.SetActive(false);
		set_title.gameObject.SetActive(true);

		set_current = set_title;
		SetContext(_txt);
		RefreshText(set_current.GetChild(0), _ef, _font_size);
	}

	List<string> context = new List<string>();
	private float negoNum = -1f;
	/// <summary>
	/// "Hi|Bye" gives two pages and an empty string gives one empty page.
	/// </summary>
	private void SetContext(string _txt)
	{
		context.Clear();
		string[] txts = _txt.Split('|');
		for (int i = 0; i < txts.Length; i++)
		{
			context.Add(txts[i]);
		}
	}

	/// <summary>
	/// Shows context[0]. A page of one character or fewer counts as already typed, a font size of 0
	/// keeps the current size, and the button is shown even if there are no pages.
	/// </summary>
	private void RefreshText(Transform _txtTrans, TextScreenEffect _ef = TextScreenEffect.NONE, int _font_size = 0)
	{
		if (context.Count > 0)
		{
			_txtTrans.GetComponent<UILabel>().text = context[0];
			if (context[0].Length > 1)
			{
				typeEnable = true;
			}
			else
			{
				typeEnable = false;
			}

			if(_font_size != 0)
			{
				_txtTrans.GetComponent<UILabel>().fontSize = _font_size;
			}

			_txtTrans.localScale = Vector3.one;
			//ef
			switch (_ef)
			{
				case TextScreenEffect.SHAKE:
					// TypeFinish runs when the shake completes, in place of the typing finish.
					StartCoroutine(GameManager.Instance.ShakeTrans(_txtTrans, new Vector3(20f, 20f, 0f), 40, 24, TypeFinish));
					break;
				default:
					if (_txtTrans.GetComponent<TypewriterEffect>() != null)
					{
						_txtTrans.GetComponent<TypewriterEffect>().ResetToBeginning();
					}
					else if (_txtTrans.GetComponent<TweenAlpha>() != null)
					{
						_txtTrans.GetComponent<TweenAlpha>().ResetToBeginning();
						_txtTrans.GetComponent<TweenAlpha>().PlayForward();
					}
					break;
			}
		}

		set_button.gameObject.SetActive(true);
	}

	/// <summary>
	/// Does nothing while the button is hidden. The result effect runs only on the last page when
	/// negoNum is zero or more.
	/// </summary>
	public void TypeFinish()
	{
		if (set_button.gameObject.activeInHierarchy)
		{
			typeEnable = false;

			if (context.Count <= 1 && negoNum >= 0)
			{
				set_ef.gameObject.SetActive(true);

				Transform perNum = set_ef.GetChild(0);
				Transform perNumBg = set_ef.GetChild(1);
				ParticleSystem par = set_ef.GetChild(2).GetComponent<ParticleSystem>();
				// For 55, the label counts from 0 to 55 over 1.65 s, with par_index 5 and a
				// magenta colour.
				float negoTime = negoNum * 0.03f;
				GameManager.Instance.PointAnimation(perNum.GetComponent<UILabel>(), 0, negoTime, 0, negoNum, string.Empty, delegate ()
				{
					finishEf = true;
				}, "N1");

				// The number of impact bursts is 0 for any value below 10.
				int par_index = (int)negoNum / 10;

				Color color = Color.clear;
				if (negoNum >= 80f)
				{
					color = Color.yellow;
				}
				else if (negoNum >= 40f)
				{
					color = Color.magenta;
				}
				else if (negoNum >= 20f)
				{
					color = Color.cyan;
				}
				else if (negoNum >= 10f)
				{
					color = Color.red;
				}

				UISprite sprBg = perNumBg.GetComponent<UISprite>();
				sprBg.color = Color.clear;

				UILabel txtEf = set_ef.GetChild(3).GetComponent<UILabel>();

				// A zero result shows the failure text and starts neither the bursts nor the
				// colour fade.
				if (negoNum > 0)
				{
					txtEf.text = string.Empty;
					StartCoroutine(Impact(par, negoTime, par_index, txtEf));
					StartCoroutine(ColorChange(sprBg, color, negoTime));
				}
				else
				{
					txtEf.text = Localization.Get("fail_negotiation");
				}
			}
		}
	}

	/// <summary>
	/// Maps a burst index to a rank key; index 0 returns a tab.
	/// </summary>
	private string GetEfTxt(int _index)
	{
		if (_index >= 8)
			return "PERFECT";
		if (_index >= 4)
			return "GREAT";
		if (_index >= 2)
			return "COOL";
		if (_index >= 1)
			return "GOOD";

		return "\t";
	}

	/// <summary>
	/// Spaces _impactTime bursts evenly over _duration, and each burst labels its index's rank.
	/// With 5 bursts over 1.65 s they come 0.33 s apart, labelled with the keys for tab, GOOD,
	/// COOL, COOL and GREAT.
	/// </summary>
	private IEnumerator Impact(ParticleSystem _pt, float _duration, int _impactTime, UILabel _label)
	{
		float delay = _duration / _impactTime;
		WaitForSeconds wait = new WaitForSeconds(delay);
		string[] txt_ef = new string[4];

		int txtIndex = 0;
		while (_impactTime > 0)
		{
			_label.text = Localization.Get(GetEfTxt(txtIndex));
			txtIndex++;
			_impactTime--;

			_pt.Play();
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(sfx_negotiation_percent);
			yield return wait;
		}
	}

	private void Skip()
	{
		if (typeEnable)
		{
			TypewriterEffect _typer = set_current.GetChild(0).GetComponent<TypewriterEffect>();
			if (_typer != null)
			{
				_typer.Finish();
			}
		}

		ButtonNext();
	}

	public void ButtonNext()
	{
		//check type
		if (typeEnable)
		{
			TypewriterEffect _typer = set_current.GetChild(0).GetComponent<TypewriterEffect>();
			if (_typer != null)
			{
				_typer.Finish();
			}

			return;
		}

		//next type
		if (context.Count > 1)
		{
			// Drops the shown page and shows the next one with no effect and the current font
			// size.
			context.RemoveAt(0);
			RefreshText(set_current.GetChild(0));
		}
		else
		{
			//if story
			if (storyMode == true)
			{
				next = true;
			}
			else if (negoNum >= 0)
			{
				// Presses before the count callback sets finishEf do nothing.
				if (finishEf == true)
				{
					UI_Control.Instance.CloseUI(eGUISetID.Speech);
				}
			}
			else
			{
				UI_Control.Instance.CloseUI(eGUISetID.Speech);
			}
		}
	}

	/// <summary>
	/// Moves the sprite colour toward the target by a deltaTime fraction each frame for _duration
	/// seconds, with no final snap to the target.
	/// </summary>
	private IEnumerator ColorChange(UISprite _spr, Color _color, float _duration)
	{
		float speed = 1 / _duration;

		while (_duration > 0)
		{
			_duration -= Time.deltaTime;
			_spr.color = Color.Lerp(_spr.color, _color, Time.deltaTime);
			yield return null;
		}
	}
}
