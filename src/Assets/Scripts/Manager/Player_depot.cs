/*
 * Spawns the party's characters into the camp scene at start and handles the Escape key. Start
 * calls LoadAllCha, which reads the party list from VPlayerManager, builds each member through
 * LoadCha and places it by slot index via GameManager.SetIconArrayPosX. A living member gets a
 * model, wings, a weapon, a ButtonHelper_Long keyed by its unique ID, an animator chosen by weapon
 * type, and a cloned mesh drawn as its shadow. A member that is not alive is shown as a cemetery
 * object instead. Update closes the last open UI on Escape, or quits the application when
 * CloseLastUI returns false.
 */
using UnityEngine;
using VGameData;
using System.Collections;
using System.Collections.Generic;

public class Player_depot : MonoBehaviour
{
	private UI_Camp script_ui;
    private Respawn_camp script_respawn;

	public RuntimeAnimatorController controller;
	private Transform mainCam;

    public Material shadowMat;
    private void Awake()
    {
    }

    void Start()
    {
        LoadAllCha();
    }

    public void LoadAllCha()
    {

        List<VPlayerUnit> partyList = VPlayerManager.Instance.GetPartyList();
        int count = partyList.Count;

        
        for (int i = 0; i < count; i++)
        {
            Transform chaTr = LoadCha(partyList[i]);
            chaTr.localPosition = GameManager.Instance.SetIconArrayPosX(count, i, 1);
        }

    }

    private Transform LoadCha(VPlayerUnit _playerUnit)
    {
        // Such members get only the cemetery object, with no button, animator or shadow.
        if (_playerUnit.IsAliveType() == false)
        {
            return GameManager.Instance.ResourcesLoadGameObject("Map_obj/obj_cemetry");
        }

        Transform chaTr = CharacterManager.Instance.CharacterLoader(_playerUnit);


        CharacterManager.Instance.WingLoader(_playerUnit, chaTr);

        ButtonHelper_Long buttonHelper = chaTr.gameObject.AddComponent<ButtonHelper_Long>();
        buttonHelper.index = _playerUnit.m_Data.m_uniqID;

        Transform child = chaTr.GetChild(0);
        Animator animator = child.GetComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load("Animator/" + _playerUnit.m_AssetJob._weapon_type_strID) as RuntimeAnimatorController;
        // Each character gets its own random offset between 0 and 1.
        animator.SetFloat("offset", Random.Range(0f, 1f));
        animator.speed = 0.5f;

        chaTr.rotation = Quaternion.LookRotation(Vector3.forward);

        CharacterManager.Instance.WeaponLoader(_playerUnit, chaTr);




        // The model's second child is cloned as the shadow; its light X is half the model's x, so
        // x = 2 gives 1.
        Transform shadow = Instantiate(child.GetChild(1));
        SkinnedMeshRenderer skinnedMesh = shadow.GetComponent<SkinnedMeshRenderer>();
        skinnedMesh.material = shadowMat;
        skinnedMesh.material.SetFloat("_LightDirX", child.position.x * 0.5f);
        skinnedMesh.material.SetFloat("_LightDirZ", 3);
        skinnedMesh.material.SetColor("_ShadowColor", Color.black);
        skinnedMesh.material.SetFloat(Hash.shader_planeHeight, 0f);


        shadow.parent = chaTr;

        return chaTr;
    }

    /// <summary>
    /// For ten rounds, moveSpeed is eased toward a random target for 1 to 3 seconds, changing by at
    /// most 1 per second.
    /// </summary>
    private IEnumerator RndMotion(Animator _anim)
    {
        float curValue = 0;

        for (int i = 0; i < 10; i++)
        {
            float value = Random.Range(0.0f, 1.0f);
            float duration = Random.Range(1f, 3f);

            while (duration > 0)
            {
                duration -= Time.deltaTime; ;

                yield return null;

                curValue = Mathf.MoveTowards(curValue, value, Time.deltaTime);
                _anim.SetFloat(Hash.animKey_moveSpeed, curValue);


            }
        }
    }

    void Update()
    {
        // Escape is ignored while GameManager reports input as disabled.
        if (Input.GetKeyDown(KeyCode.Escape) && !GameManager.Instance.IsDisableInput())
        {
            if (UI_Control.Instance.CloseLastUI() == false)
                GameManager.Instance.ApplicationQuit();

            return;
        }
    }

}
