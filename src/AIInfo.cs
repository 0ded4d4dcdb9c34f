/*
 * Serializable tuning data for a computer-controlled fighter, edited in the Unity inspector.
 * AIInfo holds timing, caution and movement values, plus two DisRange near/far distance bands and
 * two HandHabit swing settings, one per hand. The Range attributes only limit inspector sliders;
 * both constructors store whatever numbers they are given. The copy constructor builds new
 * DisRange and HandHabit objects, so changing a copy's ranges or hands leaves the source
 * untouched.
 */
using UnityEngine;
using System;


[System.Serializable]
public class AIInfo{
    [Header("撇子情况")]
    public AIHandState aiHandState;

    [Header("攻击间隔")][Range(0.0f, 10.0f)]
    public float attackGap = 1.0f;
    [Header("攻击持续")][Range(0.1f, 100.0f)]
    public float attackLast = 1.0f;
    [Range(0.0f, 1.0f)]
    [Header("攻击谨慎程度")]
    public float attackCaution = 0.5f;
    [Range(0.0f, 1.0f)]
    [Header("防御谨慎程度")]
    public float defendCaution = 0.5f;
    
    [Range(0.0f, 3.0f)]
    [Header("近程起始攻击")]
    public float meleeAttackDis=1f;
    [Range(-1.0f, 1.0f)]
    [Header("前移时横向移动值")]
    public float forwardHorMove =0;
    [Range(-1.0f, 1.0f)]
    [Header("后移时横向移动值")]
    public float backHorMove =0;
    [Header("进程时控制距离敌人的距离")]
    public DisRange meleeRange = new DisRange(7.5f, 15f);
    [Header("远程时控制距离敌人的距离")]
    public DisRange longRange = new DisRange(10f, 25f);
    
    [HideInInspector]
    public HandState handState;

    [Header("主手挥动范围")]
    public HandHabit mainHand = new HandHabit(90, 60, 0.0f, 0.0f, RecoverSide.BothSides);

    [Header("附手挥动范围")]
    public HandHabit subHand = new HandHabit(60, 60, 0.0f, 0.0f, RecoverSide.BothSides);

    /// <summary>
    /// Plain float and enum fields are copied as values. The nested objects are rebuilt field by
    /// field, so the copy shares no DisRange or HandHabit instance with aii.
    /// </summary>
    public AIInfo(AIInfo aii)
    {
        aiHandState = aii.aiHandState;
        handState = aii.handState;
        attackGap = aii.attackGap;
        attackLast = aii.attackLast;
        attackCaution = aii.attackCaution;
        defendCaution = aii.defendCaution;
        meleeAttackDis=aii.meleeAttackDis;
        forwardHorMove = aii.forwardHorMove;
        backHorMove = aii.backHorMove;
        meleeRange = new DisRange(aii.meleeRange.nearDis,aii.meleeRange.farDis);
        longRange = new DisRange(aii.longRange.nearDis, aii.longRange.farDis);
        mainHand = new HandHabit(aii.mainHand.ownSide, aii.mainHand.otherSide, aii.mainHand.waveInValue, aii.mainHand.waveOutValue, aii.mainHand.recoverSide);
        subHand = new HandHabit(aii.subHand.ownSide, aii.subHand.otherSide, aii.subHand.waveInValue, aii.subHand.waveOutValue, aii.subHand.recoverSide);
    }

    /// <summary>
    /// Parameters in order: hand state, gap, last, attack and defend caution, melee attack
    /// distance, forward and back sideways move, melee near/far, long near/far, then five main-hand
    /// values (own, other, in, out, recover) and the same five for the sub hand.
    /// </summary>
    public AIInfo(AIHandState ahs,float ag,float al,float ac,float dc,float mad,float fhm,float bhm, float mn,float mf,float ln,float lf,    float mow,float mot,float mwi,float mwo, RecoverSide mr,    float sow, float sot, float swi, float swo,RecoverSide sr)
    {
        aiHandState = ahs;
        attackGap = ag;
        attackLast = al;
        attackCaution = ac;
        defendCaution = dc;
        meleeAttackDis = mad;

        forwardHorMove = fhm;
        backHorMove = bhm;

        meleeRange = new DisRange(mn, mf);
        longRange = new DisRange(ln, lf);

        mainHand =new HandHabit(mow,mot,mwi,mwo,mr);
        subHand = new HandHabit(sow, sot, swi, swo,sr);
    }
}

[System.Serializable]
public class HandHabit
{
    [Range(-1.0f, 1.0f)]
    [Header("挥内类型")]
    public float waveInValue;

    [Range(-1.0f, 1.0f)]
    [Header("挥外类型")]
    public float waveOutValue;

    [Header("同方向限定角度")]
    [Range(0.0f,180.0f)]
    public float ownSide;
    [Range(0.0f,180.0f)]
    [Header("异方向限定角度")]
    public float otherSide;

    [Header("恢复方向")]
    public RecoverSide recoverSide;

    /// <summary>
    /// The own and other angles come first here, although the wave values are declared first in the
    /// class.
    /// </summary>
    public HandHabit(float own,float other,float wi,float wo,RecoverSide rs)
    {
        waveInValue = wi;
        waveOutValue = wo;
        ownSide = own;
        otherSide = other;
        recoverSide = rs;
    }
}

[System.Serializable]
public class DisRange
{
    [Header("最近距离")]
    [Range(0.0f, 100.0f)]
    public float nearDis;
    [Range(0.0f, 100.0f)]
    [Header("最远距离")]
    public float farDis;

    public DisRange(float nd, float fd)
    {
        nearDis = nd;
        farDis = fd;
    }
}
