using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// GameManager's UI effects: how a UI set opens (scale, rotation, at once), panel fades, counting labels, filling gauges,
// shakes, material glows, the blur and bloom of the cameras, and the left/top aligned icon layouts.
public partial class GameManager
{
    public const float UITweenTime = 0.2f;
    public const float PanelFadeTime = 0.3f;

    private Dictionary<int, Coroutine> panelFades = new Dictionary<int, Coroutine>();

    #region UI SET OPEN

    public void ScaleTweenUI(Transform _trans, UIPanel _panel)
    {
        StartCoroutine(OpenTweenUI_Coroutine(_trans, _panel, true, false));
    }

    public void RotationTweenUI(Transform _trans, UIPanel _panel)
    {
        StartCoroutine(OpenTweenUI_Coroutine(_trans, _panel, false, true));
    }

    public void ActiveTweenUI(Transform _trans, UIPanel _panel)
    {
        if (_panel != null)
            _panel.alpha = 1f;
    }

    // The set grows from 80% to its size (or turns from 90 degrees to none) while its panel shows.
    private IEnumerator OpenTweenUI_Coroutine(Transform _trans, UIPanel _panel, bool _scale, bool _rotation)
    {
        Vector3 size = _trans.localScale;
        for (float t = 0f; t < UITweenTime; t += Time.unscaledDeltaTime)
        {
            float r = t / UITweenTime;
            if (_scale) _trans.localScale = size * Mathf.Lerp(0.8f, 1f, r);
            if (_rotation) _trans.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(90f, 0f, r));
            if (_panel != null) _panel.alpha = r;
            yield return null;
        }
        _trans.localScale = size;
        _trans.localRotation = Quaternion.identity;
        if (_panel != null) _panel.alpha = 1f;
    }

    #endregion

    #region PANEL FADE

    // A fade of a panel; _index names its slot: a new fade in the same slot stops the one before.
    public void PanelFadeIn(UIPanel _panel, int _index, float _delay = 0f)
    {
        StartPanelFade(_index, PanelFade_Coroutine(_panel, _delay, 0f, 1f, -1f));
    }

    public void PanelFadeOut(UIPanel _panel, int _index, float _delay = 0f)
    {
        StartPanelFade(_index, PanelFade_Coroutine(_panel, _delay, 1f, 0f, -1f));
    }

    // Fades in, stays _stay seconds, fades out.
    public void PanelFadeInOut(UIPanel _panel, int _index, float _stay)
    {
        StartPanelFade(_index, PanelFade_Coroutine(_panel, 0f, 0f, 1f, _stay));
    }

    private void StartPanelFade(int _index, IEnumerator _fade)
    {
        Coroutine old;
        if (panelFades.TryGetValue(_index, out old))
            StopCoroutine(old);
        panelFades[_index] = StartCoroutine(_fade);
    }

    private IEnumerator PanelFade_Coroutine(UIPanel _panel, float _delay, float _from, float _to, float _stay)
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);
        _panel.gameObject.SetActive(true);
        yield return Fade(_panel, _from, _to);
        if (_stay < 0f)
            yield break;
        yield return new WaitForSeconds(_stay);
        yield return Fade(_panel, _to, _from);
    }

    private IEnumerator Fade(UIPanel _panel, float _from, float _to)
    {
        for (float t = 0f; t < PanelFadeTime; t += Time.unscaledDeltaTime)
        {
            _panel.alpha = Mathf.Lerp(_from, _to, t / PanelFadeTime);
            yield return null;
        }
        _panel.alpha = _to;
    }

    #endregion

    #region NUMBERS AND GAUGES

    // The label counts from _from to _to (whole numbers) in _duration after _delay, between _prefix and _suffix.
    public void PointAnimation(UILabel _label, float _delay, float _duration, float _from, float _to, string _prefix = "", System.Action _finish = null, string _suffix = "")
    {
        StartCoroutine(PointAnimation_Coroutine(_label, _delay, _duration, _from, _to, _prefix, _finish, _suffix));
    }

    private IEnumerator PointAnimation_Coroutine(UILabel _label, float _delay, float _duration, float _from, float _to, string _prefix, System.Action _finish, string _suffix)
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);
        for (float t = 0f; t < _duration; t += Time.deltaTime)
        {
            _label.text = _prefix + Mathf.RoundToInt(Mathf.Lerp(_from, _to, t / _duration)) + _suffix;
            yield return null;
        }
        _label.text = _prefix + Mathf.RoundToInt(_to) + _suffix;
        if (_finish != null)
            _finish();
    }

    // The bar fills from _from to _to in _duration after _delay; with level ups it fills to the end _lvUpCount times
    // first, telling _levelUp(_id, the count so far) each time, and goes on from empty.
    public void GaugeAnimation(UIProgressBar _bar, float _delay, float _duration, float _from, float _to, int _lvUpCount = 0, System.Action<long, int> _levelUp = null, long _id = 0)
    {
        StartCoroutine(GaugeAnimation_Coroutine(_bar, _delay, _duration, _from, _to, _lvUpCount, _levelUp, _id));
    }

    private IEnumerator GaugeAnimation_Coroutine(UIProgressBar _bar, float _delay, float _duration, float _from, float _to, int _lvUpCount, System.Action<long, int> _levelUp, long _id)
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);
        float total = _lvUpCount + _to - _from;
        float step = total <= 0f ? _duration : _duration / total;
        float from = _from;
        for (int level = 1; level <= _lvUpCount + 1; level++)
        {
            float to = level <= _lvUpCount ? 1f : _to;
            float time = Mathf.Max(0f, to - from) * step;
            for (float t = 0f; t < time; t += Time.deltaTime)
            {
                _bar.value = Mathf.Lerp(from, to, t / time);
                yield return null;
            }
            _bar.value = to;
            if (level <= _lvUpCount)
            {
                if (_levelUp != null)
                    _levelUp(_id, level);
                from = 0f;
            }
        }
    }

    #endregion

    #region SHAKE AND GLOW

    // Shakes _trans _count times along _power, _speed degrees of a swing per frame; _damping below 0 makes the swings
    // die away; _random gives each swing a random strength. Back at its place, _finish is called.
    public IEnumerator ShakeTrans(Transform _trans, Vector3 _power, int _speed, int _count, System.Action _finish = null, bool _random = true, float _damping = 0f)
    {
        Vector3 origin = _trans.localPosition;
        int frames = Mathf.Max(1, _count * 360 / Mathf.Max(1, _speed));
        for (int i = 0; i < frames; i++)
        {
            float strength = _random ? Random.Range(0.5f, 1f) : 1f;
            strength *= Mathf.Max(0f, 1f + _damping * i / frames);
            _trans.localPosition = origin + _power * (Mathf.Sin(i * _speed * Mathf.Deg2Rad) * strength);
            yield return null;
        }
        _trans.localPosition = origin;
        if (_finish != null)
            _finish();
    }

    // The material's colour goes from _from to _peak in _inTime after _delay, then to _to in _outTime.
    public void ImageGlow(Material _mat, float _delay, float _inTime, float _outTime, Color _from, Color _peak, Color _to)
    {
        StartCoroutine(ImageGlow_Coroutine(_mat, _delay, _inTime, _outTime, _from, _peak, _to));
    }

    private IEnumerator ImageGlow_Coroutine(Material _mat, float _delay, float _inTime, float _outTime, Color _from, Color _peak, Color _to)
    {
        _mat.color = _from;
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);
        for (float t = 0f; t < _inTime; t += Time.deltaTime)
        {
            _mat.color = Color.Lerp(_from, _peak, t / _inTime);
            yield return null;
        }
        for (float t = 0f; t < _outTime; t += Time.deltaTime)
        {
            _mat.color = Color.Lerp(_peak, _to, t / _outTime);
            yield return null;
        }
        _mat.color = _to;
    }

    #endregion

    #region ICON ARRAY FROM THE CORNER

    public Vector3 SetIconArrayPosX2(int _index, float _gap, float _posY)
    {
        return new Vector3(_index * _gap, _posY, 0f);
    }

    public Vector3 SetIconArrayPosY2(int _index, float _gap)
    {
        return new Vector3(0f, -_index * _gap, 0f);
    }

    public Vector3 SetIconArrayPosXY2(int _max, int _col, int _index, float _gapX = 100f, float _gapY = 100f)
    {
        return new Vector3((_index % _col) * _gapX, -(_index / _col) * _gapY, 0f);
    }

    // Lays the shown children of _parent from the first one's place on, _gap apart, at _pos on the other axis.
    public void SetIconArrayActive2(Transform _parent, bool _horizontal, float _gap, float _pos = 0f)
    {
        int index = 0;
        for (int i = 0; i < _parent.childCount; i++)
        {
            Transform child = _parent.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            child.localPosition = _horizontal ? new Vector3(index * _gap, _pos, 0f) : new Vector3(_pos, -index * _gap, 0f);
            index++;
        }
    }

    // The shown child standing at _pos (a text there already, to add to).
    public Transform FindChild_ActiveTrans(Transform _parent, Vector3 _pos)
    {
        for (int i = 0; i < _parent.childCount; i++)
        {
            Transform child = _parent.GetChild(i);
            if (child.gameObject.activeSelf && (child.position - _pos).sqrMagnitude < 0.01f)
                return child;
        }
        return null;
    }

    #endregion

    #region GRADE AND NAMES

    private static readonly Color[] gradeColors =
    {
        Color.white,
        new Color(0.4f, 1f, 0.4f),
        new Color(0.3f, 0.6f, 1f),
        new Color(0.8f, 0.4f, 1f),
        new Color(1f, 0.6f, 0.1f),
        new Color(1f, 0.3f, 0.3f),
    };

    // The colour of a grade (0: common, then uncommon, rare, epic, unique, legend); higher grades keep the last.
    public Color GetGradeColor(int _grade)
    {
        return gradeColors[Mathf.Clamp(_grade, 0, gradeColors.Length - 1)];
    }

    private const string nameConsonants = "bcdfghjklmnprstvz";
    private const string nameVowels = "aeiou";

    // A made-up name of _length letters, consonants and vowels in turn, the first a capital.
    public string GenerateName(int _length)
    {
        System.Text.StringBuilder name = new System.Text.StringBuilder();
        bool vowel = Random.Range(0, 2) == 0;
        for (int i = 0; i < _length; i++)
        {
            string letters = vowel ? nameVowels : nameConsonants;
            char c = letters[Random.Range(0, letters.Length)];
            name.Append(i == 0 ? char.ToUpper(c) : c);
            vowel = !vowel;
        }
        return name.ToString();
    }

    #endregion
}
