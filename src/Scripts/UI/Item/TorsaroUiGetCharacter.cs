/*
 * Shows a popup for a player unit after promotion (mode 0), level-up (mode 1) or awakening (mode
 * 2), with portrait, name, job, grade stars and, in some modes, friendship bonuses, then closes it
 * on a key press. SetPlayer stores the mode and an extra value, uses VPlayerManager's new unit
 * when none is passed, and starts FinishCompleteMode, which branches on uiMode. In mode 1 the max
 * level counts up from etcValue through PointAnimation_Corouine. Each whole-number change of that
 * count calls ImpactLevelUp, which restarts the FontEfAni pulse. Modes 0 and 2 reveal the stars
 * one by one and fill the friendship panel through ShowFriendShip.
 */
using UnityEngine;
using VGameData;

public partial class UI_GetCharacter : MonoBehaviour
{
	Transform myTransform;

	/// <summary>
	/// Child 1 of this object. It holds the stars row (its child 0), the name label (child 1), the
	/// job label (child 3), the job sprite (child 4) and the two max-level labels found by name.
	/// </summary>
	Transform set_status;
	Transform set_stars;

	/// <summary>
	/// Taken from the MeshRenderers on children 0 and 3. Reading .material gives each renderer its
	/// own material instance, so the portrait texture and glow set here change only this popup.
	/// </summary>
	Material imgMat;
	Material bgMat;

	public Transform set_friendship;

	/// <summary>
	/// lb_maxLv shows the max level. lb_maxLv_ef is a copy of it that FontEfAni scales up and fades
	/// out on each level tick.
	/// </summary>
	UILabel lb_maxLv;
	UILabel lb_maxLv_ef;

	Transform set_speech;
	public AudioClip sfx_show;
	public AudioClip sfx_star;

	/// <summary>
	/// Chooses the branch in FinishCompleteMode. Any value other than 0, 1 or 2 skips the reveal
	/// and goes straight to the wait for a key.
	/// </summary>
	int uiMode;
	/// <summary>
	/// Read only in mode 1, as the value the max-level label counts up from.
	/// </summary>
	int etcValue;

	void Awake ()
	{
		myTransform = transform;
		set_status = myTransform.GetChild (1);
		set_stars = set_status.GetChild (0);
		imgMat = myTransform.GetChild (0).GetComponent<MeshRenderer> ().material;
		bgMat = myTransform.GetChild (3).GetComponent<MeshRenderer> ().material;

        lb_maxLv = set_status.Find("txt_maxLv").GetComponent<UILabel>();
		lb_maxLv_ef = set_status.Find ("txt_maxLv_upgrade").GetComponent<UILabel> ();

		set_speech = myTransform.GetChild(2);
    }

	void OnStartUI()
	{
        // The friendship panel starts hidden. Only ShowFriendShip turns it back on, in modes 0 and
        // 2, for units whose m_humanType is not 2.
        set_friendship.gameObject.SetActive(false);
    }

	/// <summary>
	/// Handle to the running FinishCompleteMode, kept so CloseUI can stop it.
	/// </summary>
	Coroutine coroutine;
    public void SetPlayer(int _mode, int _etcValue, VPlayerUnit _player)
	{
		uiMode = _mode;
		etcValue = _etcValue;

		VPlayerUnit player = _player;
		// If no unit is passed, the manager's m_newUnitPtr is used instead. If that is also null,
		// the popup closes itself before anything is drawn.
		if (player == null)
		{
			player = HFramework.Singleton<VPlayerManager>.Instance.m_newUnitPtr;
			if (player == null)
			{
                HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_GetCharacter);
                return;
			}
		}

		Texture _texture = HFramework.Singleton<VPlayerManager>.Instance.GetPortrait (player.m_AssetInfo.ID);
		imgMat.mainTexture = _texture;
		GameManager.Instance.ImageGlow (imgMat, 0.3f, 0.6f, 0.6f, Color.clear, Color.white, Color.white);
		GameManager.Instance.ImageGlow (bgMat, 0f, 1.5f, 0.6f, Color.clear, Color.gray, Color.clear);

		int grade = player.GetGrade ();

		set_status.GetChild (1).GetComponent<UILabel> ().text = player.GetChaNameString ();
		set_status.GetChild (3).GetComponent<UILabel> ().text = Localization.Get (player.GetJobKeyString ());

		set_status.GetChild (4).GetComponent<UISprite> ().spriteName = player.m_AssetJob.ID.ToString ();

		// All timed parts of the popup run in this coroutine, including the wait for a key and the
		// close.
		coroutine = StartCoroutine (FinishCompleteMode (player));

		HFramework.Singleton<UI_Control>.Instance.GetSoundObj ().TempSoundInterrupt (sfx_show);
	}

	System.Collections.IEnumerator FinishCompleteMode(VGameData.VPlayerUnit _player)
	{
		int grade = _player.GetGrade ();

		// Every star child is hidden first, including copies cloned during an earlier show, so
		// only the stars switched on below end up visible.
		for (int i = 0; i < set_stars.childCount; i++)
		{
			set_stars.GetChild(i).gameObject.SetActive(false);
		}
			
		lb_maxLv_ef.gameObject.SetActive (false);
		switch (uiMode)
		{
			case 0:	//동료 승급
			set_speech.GetComponent<UILabel>().text = Localization.Get(_player.m_AssetInfo.ID + "_accept");
			set_speech.GetComponent<TypewriterEffect>().ResetToBeginning();
            lb_maxLv.text = _player.GetMaxLevel().ToString();
            lb_maxLv.fontSize = 50;
            for (int j = 0; j < grade; j++)	// 동료 승급
            {
                Transform star = null;
                // When grade is larger than the number of star children, child 0 is cloned under
                // set_stars. The clone starts hidden, like the existing stars.
                if (set_stars.childCount <= j)
                {
                    star = Instantiate(set_stars.GetChild(0), set_stars);
                    star.gameObject.SetActive(false);
                }
                else
                {
                    star = set_stars.GetChild(j);
                }
                // Each star appears 0.2 s after the one before, with a sound. For example, grade 5
                // takes about 1 s to reveal.
                yield return new WaitForSeconds(0.2f);
                star.gameObject.SetActive(true);
                HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(sfx_star);

                // The x position comes from SetIconArrayPosX with the star count, this index and a
                // spacing of 44. It is set again on every pass because the count is the full
                // grade.
                star.localPosition = GameManager.Instance.SetIconArrayPosX(grade, j, 44);
            }
			ShowFriendShip (_player);
		break;

			case 1:	// 레벨업
		    set_speech.GetComponent<UILabel>().text = string.Empty;
            lb_maxLv.text = _player.GetMaxLevel().ToString();
            lb_maxLv.fontSize = 70;
		    // After a 0.6 s delay, counts the label from etcValue up to GetMaxLevel over 1 s. This
		    // runs as its own coroutine, so the code below goes on without waiting for it.
		    StartCoroutine(PointAnimation_Corouine(lb_maxLv, 0.6f, 1f, etcValue, _player.GetMaxLevel(), ImpactLevelUp));
            for (int j = 0; j < grade; j++)
            {
                Transform star = null;
                if (set_stars.childCount <= j)
                {
                    star = Instantiate(set_stars.GetChild(0), set_stars);
                    star.gameObject.SetActive(false);
                }
                else
                {
                    star = set_stars.GetChild(j);
                }

                star.localPosition = GameManager.Instance.SetIconArrayPosX(grade, j, 44);
            }

            // Mode 1 never shows the friendship panel.
            set_friendship.gameObject.SetActive(false);
            // After one frame, every star for the grade is switched on at once at unit scale, with
            // no per-star sound.
            yield return null;
            for (int i = 0; i < grade; i++)
            {
                Transform star = set_stars.GetChild(i);
                star.gameObject.SetActive(true);
                star.localScale = Vector3.one;
            }
            break;

			case 2:	// 각성
            set_speech.GetComponent<UILabel>().text = string.Empty;
            lb_maxLv.text = _player.GetMaxLevel().ToString();
            lb_maxLv.fontSize = 50;
            for (int j = 0; j < grade; j++)
            {
                Transform star = null;
                if (set_stars.childCount <= j)
                {
                    star = Instantiate(set_stars.GetChild(0), set_stars);
                    star.gameObject.SetActive(false);
                }
                else
                {
                    star = set_stars.GetChild(j);
                }
                yield return new WaitForSeconds(0.2f);
                star.gameObject.SetActive(true);
                HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(sfx_star);

                star.localPosition = GameManager.Instance.SetIconArrayPosX(grade, j, 44);
            }

            ShowFriendShip (_player);
		break;
		}

		// Waits 1.5 s after the reveal, then checks Input.anyKeyDown once per frame until any key
		// or button is pressed.
		yield return new WaitForSeconds (1.5f);

		while (true)
		{
			yield return null;
			if (Input.anyKeyDown)
				break;
		}
		
		CloseUI ();
		// Follow-up for each mode. Mode 1 shows a message with the new max level, mode 2 also
		// closes the awakening popup, and mode 0 does nothing more.
		switch (uiMode)
		{
            case 0:
                break;
            case 1: // 레벨업
                string str = string.Format(Localization.Get("msg_soulUpgradeSuccess"), _player.GetMaxLevel());
                CommonPopupManager.Instance.SimpleError_Direct(str);
                break;

            case 2:	// 각성
                HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_SoulAwaken);
                break;
		}
	}

	void ShowFriendShip(VPlayerUnit _player)
    {
        // Units with m_humanType 2 get no friendship panel.
        if (_player.m_Data.m_humanType != 2)
        {
            int grade = _player.GetGrade();
            set_friendship.gameObject.SetActive(true);

            UILabel lb_point = set_friendship.GetChild(0).GetComponent<UILabel>();
            UILabel lb_grade = set_friendship.GetChild(1).GetComponent<UILabel>();
            UISprite gradeIcon = set_friendship.GetChild(2).GetComponent<UISprite>();

            HFramework.Singleton<VFriendshipManager>.Instance.SetFriendshipGradeLayout(_player.m_AssetInfo.ID, lb_grade, gradeIcon);

            int point = HFramework.Singleton<VFriendshipManager>.Instance.GetFriendshipValue(_player.m_AssetInfo.ID);

            // Looks up the point-table row for the unit's grade. curGradePoint is the total minus
            // that row's _value; for example, 350 points and a row value of 100 give 250.
            GameAsset.T_Character_Friendship_Acq_Point gradePoint = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Point.FindIndex(grade);
            int curGradePoint = point - gradePoint._value;

            lb_point.text = curGradePoint.ToString();
            GameManager.Instance.PointAnimation(lb_point, 0f, 1f, curGradePoint, point);
            lb_point.text = point.ToString();

            // Icon names for the reduced and the full totals are compared. If they match and the
            // reduced total is not zero, the bonus text is hidden. Otherwise the unlocked bonuses
            // are listed.
            string beforeIconName = HFramework.Singleton<VFriendshipManager>.Instance.GetGradeIconName(curGradePoint);
            string curIconName = HFramework.Singleton<VFriendshipManager>.Instance.GetGradeIconName(point);

            // The unit's friendship row, which holds five option ids and their values.
            var info = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Friendship.Find(m => m._character_ID == _player.m_AssetInfo.ID);

            UILabel content = set_friendship.Find("info").GetComponent<UILabel>();
            content.text = string.Empty;
            if (string.Compare(beforeIconName, curIconName) == 0 && curGradePoint != 0)
            {
                content.gameObject.SetActive(false);
                return;
            }
            else
                content.gameObject.SetActive(true);

            // Goes through the five option slots of the row. A slot whose strID matches no
            // friendship_Option entry is skipped.
            for (int i = 0; i < 5; i++)
            {
                GameAsset.T_Character_Friendship_Option_Type option = null;
                int value = 0;
                switch (i)
                {
                    case 0:
                        option = HFramework.Singleton<GameAsset.AssetManager>.Instance.friendship_Option.Find(m => m._strID == info._friendship_1_strID);
                        value = info._friendship_1_value;
                        break;
                    case 1:
                        option = HFramework.Singleton<GameAsset.AssetManager>.Instance.friendship_Option.Find(m => m._strID == info._friendship_2_strID);
                        value = info._friendship_2_value;
                        break;
                    case 2:
                        option = HFramework.Singleton<GameAsset.AssetManager>.Instance.friendship_Option.Find(m => m._strID == info._friendship_3_strID);
                        value = info._friendship_3_value;
                        break;
                    case 3:
                        option = HFramework.Singleton<GameAsset.AssetManager>.Instance.friendship_Option.Find(m => m._strID == info._friendship_4_strID);
                        value = info._friendship_4_value;
                        break;
                    case 4:
                        option = HFramework.Singleton<GameAsset.AssetManager>.Instance.friendship_Option.Find(m => m._strID == info._friendship_5_strID);
                        value = info._friendship_5_value;
                        break;
                }
                if (option == null)
                    continue;
                if (HFramework.Singleton<VFriendshipManager>.Instance.grade_huddle[i] <= point) // 해당 등급에 도달했다면
                {
                    // Adds one line per unlocked slot: the target text in NGUI green colour tags,
                    // then the description formatted with the slot's value.
                    content.text += "[c][00ff00]" + Localization.Get(option.ID + "_target_desc") + "[-][/c]" + "  " + string.Format(Localization.Get(option.ID + "_desc"), value) + "\n";
                }
            }
        }
        else
            set_friendship.gameObject.SetActive(false);
    }

    void CloseUI ()
	{
		if (coroutine != null)
		{
			StopCoroutine (coroutine);
		}

		HFramework.Singleton<UI_Control>.Instance.CloseUI (eGUISetID.Popup_GetCharacter);
	}
	
	/// <summary>
	/// Handle to the current FontEfAni, so a new level tick restarts the pulse instead of running
	/// two at once.
	/// </summary>
	Coroutine fontAni_Coroutine;
	void ImpactLevelUp()
	{
		if (fontAni_Coroutine != null)
			StopCoroutine (fontAni_Coroutine);
		
		fontAni_Coroutine = StartCoroutine (FontEfAni ());
		HFramework.Singleton<UI_Control>.Instance.GetSoundObj ().TempSoundInterrupt (sfx_star);
	}
	
	/// <summary>
	/// Copies the max-level text onto lb_maxLv_ef at the same position. For about 1 s it eases the
	/// scale toward 3x and lowers alpha by 2 per second, so the copy is fully transparent after
	/// about 0.5 s; then it is hidden.
	/// </summary>
	System.Collections.IEnumerator FontEfAni()
    {
        float t = 0f;
        lb_maxLv_ef.gameObject.SetActive(true);
        lb_maxLv_ef.text = lb_maxLv.text;
        lb_maxLv_ef.alpha = 1f;
        lb_maxLv_ef.transform.position = lb_maxLv.transform.position;
        Transform ef = lb_maxLv_ef.transform;
        ef.localScale = Vector3.one;
        while (t < 1f)
        {
            yield return null;
            t += Time.deltaTime;
            ef.localScale = Vector3.Lerp(ef.localScale, Vector3.one * 3, Time.deltaTime * 3);
            lb_maxLv_ef.alpha = Mathf.MoveTowards(lb_maxLv_ef.alpha, 0f, Time.deltaTime * 2);
        }
        lb_maxLv_ef.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves a float from _curValue to _targetValue at a constant rate so the change takes
	/// _duration seconds. Each frame the label shows the value cut to an integer.
	/// </summary>
	public System.Collections.IEnumerator PointAnimation_Corouine(UILabel _label, float _delay, float _duration, float _curValue, float _targetValue, System.Action _action = null)
    {
        _label.text = ((int)_curValue).ToString();
        // The rate is gap / _duration. For example, 30 to 40 over 1 s moves 10 per second. A gap
        // under 1 uses 1 per second.
        float gap = Mathf.Abs(_targetValue - _curValue);
        float addPoint = 1f;
        if (gap < 1f)
            addPoint = 1f;
        else
            addPoint = gap / _duration;

        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);

        // MoveTowards clamps at the target, so the loop ends on exact equality.
        while (_curValue != _targetValue)
        {
            yield return null;

            // Stops without error if the label is destroyed during the count.
            if (_label == null)
                yield break;

            int oldValue = (int)_curValue;
            _curValue = Mathf.MoveTowards(_curValue, _targetValue, addPoint * Time.deltaTime);

            _label.text = ((int)_curValue).ToString();

            // The callback fires once in each frame where the integer part changes. A fast count
            // can skip numbers, but the callback still fires at most once per frame.
            if (oldValue != (int)_curValue && _action != null)
                _action.Invoke();
        }
        _label.text = ((int)_targetValue).ToString();
    }
}
