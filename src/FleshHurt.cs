/*
 * Gathers hits on one body part's flesh into a single damage value per hit. GetHurt and
 * GetArrowHurt record the latest hit only while backTimer is 0. FixedUpdate keeps the largest
 * value while hits keep arriving, and on the first step without one calls SentHurt. SentHurt
 * scales the value, places the blood wound, pushes the character through CharacterMotor and
 * reports to RoleController. FreeBlood detaches the wound after death.
 */
using UnityEngine;

public partial class FleshHurt : MonoBehaviour 
{
    RoleController theRole;
    FleshPart fleshPart;

    float hurtValue; //本次受到伤害
    bool isHurt; //内侧器官伤害标记：仅当当前这一次FixedUpdate接受到伤害时为true，随后变为false
    float[] hurts;
    int i;//为内侧器官的索引
    int hurtNum = 1;//内侧器官数
    bool beingHurt;//是否正在被伤害，用于单次伤害判别
    int backTimer;//单次伤害有效期
    Vector3 swordPos, woundPos, firstContactPos; //仅flesh层级的刀剑位置，bloodWound位置，受伤区域首被命中位置（用于源头计算）
    bool isArrowHurt; //是否是箭支
    Transform bloodWound; //血液特效的索引计数字
    Vector3 arrowPos, lastArrowPos; //箭支的位置及轨迹

    CharacterMotor motor; //用于受到伤害后该角色的位置

    Vector3 impactDir, rolePos; //撞击使用变量，仅作缓存用
    Head headVoice; //头部声音，因为Flesh部分tag为Head的物体较少

    void Start()
    {
        // The part is chosen by the object's name; any other name leaves fleshPart at the enum's
        // default value.
        switch(name)
        {
            case "HeadFlesh":
                fleshPart = FleshPart.Head;
                break;
            case "BodyFlesh":
                fleshPart = FleshPart.Body;
                break;
            case "LeftArmFlesh":
                fleshPart = FleshPart.LeftArm;
                break;
            case "RightArmFlesh":
                fleshPart = FleshPart.RightArm;
                break;
            case "LeftLegFlesh":
                fleshPart = FleshPart.LeftLeg;
                break;
            case "RightLegFlesh":
                fleshPart = FleshPart.RightLeg;
                break;
        }
        // RoleController and CharacterMotor sit two levels up; Head is searched for under the
        // object three levels up.
        theRole = transform.parent.parent.GetComponent<RoleController>();

        hurts = new float[hurtNum];

        motor = transform.parent.parent.GetComponent<CharacterMotor>();
        headVoice = transform.parent.parent.parent.GetComponentInChildren<Head>();
    }

    void FixedUpdate()
    {
        if(beingHurt)
        {
            if(isHurt == true)//在此时间段内有伤害
            {
                // Keeps the largest value seen during this hit.
                hurts[i] = Mathf.Max(hurts[i], hurtValue);//此处为置而非相加
                i = (i + 1) % hurtNum;
                isHurt = false;
            }
            else//没有伤害，则该次伤害结束，获取最大的伤害，向roleController发送
            {
                SentHurt();
                Clean();
                // Clean leaves i equal to hurtNum, so the modulo resets it to 0.
                i = i % hurtNum;
                beingHurt = false;
            }
        }
        // SentHurt sets 2 just before this, so the timer reads 1 until the next step and 0 after
        // it; hits in between are ignored.
        if (backTimer > 0)
            backTimer--;
    }

    public void GetHurt(float v, Vector3 pos, Vector3 rPos)
    {
        if (backTimer == 0)
        {
            isArrowHurt = false;
            hurtValue = v;
            isHurt = true;
            if (beingHurt == false)
                firstContactPos = pos;
            beingHurt = true;
            swordPos = pos;
            rolePos = rPos;
        }
    }

    public void GetArrowHurt(float v, Vector3 pos, Vector3 lastPos)
    {
        if (backTimer == 0)
        {
            isArrowHurt = true;
            hurtValue = v;
            isHurt = true;
            if (beingHurt == false)
            {
                arrowPos = pos;
                lastArrowPos = lastPos;
            }
            beingHurt = true;
        }
    }

    void SetHurtEffect(float hurtValue)//设置伤口效果及撞击效果
    {
        if (!bloodWound)
        {
            GameObject w = Instantiate(Resources.Load("Blood/BloodWound")) as GameObject;
            bloodWound = w.transform;
            bloodWound.name = "BloodWound";
            bloodWound.parent = transform;
        }
        if (isArrowHurt)
        {
            bloodWound.position = arrowPos;
            // 2 * arrowPos - lastArrowPos is arrowPos plus the arrow's last step of travel, so the
            // wound faces along its flight.
            bloodWound.LookAt(2 * arrowPos - lastArrowPos);
            impactDir = bloodWound.TransformPoint(Vector3.forward) - bloodWound.position;
            if (hurtValue < 0.15f)
                headVoice.VoicePlay("SufferIn", hurtValue + 0.85f);
            else
                headVoice.VoicePlay("SufferOut", hurtValue + 0.65f);
        }
        else
        {
            int layerMask = 1 << LayerMask.NameToLayer("Flesh");
            // Casts from the midpoint of first and latest contact toward this flesh's centre, on
            // the Flesh layer only. A miss reuses the previous woundPos.
            Vector3 contactPos = 0.5f * (firstContactPos + swordPos);
            Ray ray = new Ray(contactPos, transform.position - contactPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 200, layerMask))
            {
                woundPos = transform.InverseTransformPoint(hit.point);
                ProtectPos(ref woundPos);
            }
            bloodWound.localPosition = woundPos;
            // Faces the wound outward from the flesh's local origin.
            bloodWound.LookAt(transform.TransformPoint(2 * woundPos));
            impactDir = transform.position - rolePos;
            if (hurtValue < 0.1f)//对轻度伤害和重度伤害，头部声音不同
                headVoice.VoicePlay("SufferIn", hurtValue + 0.5f);
            else
                headVoice.VoicePlay("SufferOut", hurtValue + 0.5f);
        }
        bloodWound.GetComponent<BloodWound>().SetBlood(hurtValue);
        // Only horizontal push; its size is 2.5 * (1 + min(1, v²)): 0.1 gives 2.525, and any value
        // of 1 or more gives 5.
        impactDir = new Vector3(impactDir.x, 0, impactDir.z).normalized;
        motor.SetImpact((2.5f * (1 + 1f * Mathf.Min(1, Mathf.Pow(hurtValue, 2)))) * impactDir);//撞击效果
    }

    void SentHurt()
    {
        // Folds the largest recorded value into hurts[0].
        for (i = 0; i < hurtNum; i++)
            hurts[0] = Mathf.Max(hurts[i], hurts[0]);

        backTimer = 2; //为受伤有效期添加次数

        float temp = 0;

        // Squared and scaled: a hit of 10 gives 0.2 on the head and 0.1 elsewhere; a melee 0.1
        // plays SufferOut at volume 0.6.
        if (fleshPart == FleshPart.Head)
            temp = hurts[0] * hurts[0] / 5 / 100;
        else
            temp = hurts[0] * hurts[0] / 10 / 100;

        SetHurtEffect(temp); //设置伤口位置及撞击效果（本机器自动复制）
        theRole.GetHurt(fleshPart, temp); //向Role网络发送伤害信息
    }

    void Clean()
    {
        for (i = 0; i < hurtNum; i++)
            hurts[i] = 0;
    }

    public void FreeBlood() //角色死亡后，所有血液脱离父亲（原则上父亲是角色，死亡后若发送血量损失会导致bug，因此以此方式）
    {
        if (bloodWound)
        {
            // A body wound moves to the BodyHandle child, a head wound to Substitute/HeadCloth;
            // the scale is reset to one after the move.
            if (bloodWound.parent.name == "BodyFlesh")
                bloodWound.parent = bloodWound.parent.FindChild("BodyHandle");
            else if (bloodWound.parent.name == "HeadFlesh")
                bloodWound.parent = bloodWound.parent.parent.parent.parent.FindChild("Substitute").FindChild("HeadCloth");
            bloodWound.localScale = Vector3.one;
            bloodWound.GetComponent<BloodWound>().FreeBlood();
        }
    }
}
