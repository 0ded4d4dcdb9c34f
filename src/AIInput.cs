/*
 * Drives a character from generated input rather than a player. SetAI fixes the base traits in
 * aiData, and RandomAIInfo derives a jittered working set aiInfo that is rerolled after every
 * attack. Each FixedUpdate rebuilds the InputData from the values held in cd. AIControl then picks
 * weapons, spacing, guard and attacks from the target distance and the wrist offsets that
 * RoleController reports, and DataProcessing caps, smooths and resolves clashing buttons.
 * WearOrTake spreads a weapon swap over several steps and makes GetEquipState re-read the
 * equipment for two steps. SetAI must run before the first FixedUpdate, because it creates cd,
 * input and the component references that FixedUpdate uses.
 */
using UnityEngine;

/// <summary>
/// There are two input layers: cd holds buttons and stick values that persist from step to step
/// until CleanCDData clears them, while input is rebuilt from cd at the start of every step and
/// takes one-step presses on top. aiData holds the base traits, and aiInfo holds the per-attack
/// variant that the decisions read.
/// </summary>
public class AIInput : MonoBehaviour {
    //头脑状态
    [System.Serializable] public class CleanData
    {
        /// <summary>
        /// These are the same button and stick fields as InputData, so CleanInputData can copy them
        /// one by one, and a value set here stays set across steps.
        /// </summary>
        public bool x, y, jump, squat, attack, recover, run, defend;
        public int scholl;
        public Vector2 move = Vector2.zero, turn = Vector2.zero; 
    }
    //脑子里的数据
    CleanData cd;
    //用于平滑输入过程
    int countNum = 10, frameCount, frameCount2;
    //目标距离
    float targetGap = 1;
    //真实输入
    InputData input;
    //装备
    Equipment equip;
    //角色
    RoleController role;
    //持有装备对应数据
    EquipState equipState;
    //常规索敌计时
    float regularTargetTimer = 0;
    //装备切换计数
    int equipCounter = 0;
    //装备切换验证计数
    int equipJudgeCounter = 0;
    //敌人可识别计时
    float targetTimer = 0;
    //敌人距离
    float targetDis = 0;
    //攻防优先级
    bool attackMain = true;
    //摄像机
    CameraSet camerSet;
    //AI数据
    AIInfo aiData, aiInfo;
    //攻击持续时间
    float attackStartTime, attackTimer;
    //人物位移
    float horizontalMove;
    //速度整理
    float lastYSpeed;
    //回正优先级
    bool recoverSub = false;
    //回正计数
    int subCounter;
    //控制器
    CharacterController charaCon;
    //随机浮点值
    float randomValue = 0.12345f;
    //视角偏好
    float canvasValueHabit;

    //初始化
    public void SetAI( AIInfo aii )
    {
        // The starting camera preference lies between 0.5 and 7.5, and each RandomAIInfo call then
        // drifts it by up to 0.1, clamped to 0 to 8.
        canvasValueHabit = 4 + Random.Range(-3.5f, 3.5f);
        //控制器
        charaCon = GetComponent<CharacterController>();
        //AI数据
        aiData = aii;
        //AI主要手
        if (aiData.aiHandState == AIHandState.Ran)
        {
            // Random.value is at most 1, so dividing by 10 and comparing with 0.05 is the same
            // test as Random.value > 0.5; for example, 0.6 gives 0.06 and picks Left.
            if (Random.value/10 > 0.05f)
            {
                aiData.handState = HandState.Left;
            }
            else
            {
                aiData.handState = HandState.Right;
            }
        }
        else if( aiData.aiHandState == AIHandState.Left )
        {
            aiData.handState = HandState.Left;
        }
        else
        {
            aiData.handState = HandState.Right;
        }

        //根据设定随机数据
        //攻击间隔
        if(aiData.attackGap==randomValue)
        {
            // Each trait whose stored value exactly equals the sentinel randomValue is replaced by
            // a roll in its range, and any other value is kept as configured, since the comparison
            // is exact float equality.
            aiData.attackGap = Random.Range(0.5f, 2);
        }
        //攻击持续时间
        if (aiData.attackLast == randomValue)
        {
            aiData.attackLast = Random.Range(0.25f, 2);
        }
        //攻击保守性
        if (aiData.attackCaution == randomValue)
        {
            aiData.attackCaution = Random.Range(0.4f, 0.6f);
        }
        //防御保守性
        if (aiData.defendCaution == randomValue)
        {
            aiData.defendCaution = Random.Range(0.4f, 0.6f);
        }
        //近战攻击距离
        if (aiData.meleeAttackDis == randomValue)
        {
            aiData.meleeAttackDis = Random.Range(0.75f, 1.25f);
        }
        //前走横移值
        if (aiData.forwardHorMove == randomValue)
        {
            aiData.forwardHorMove = Random.Range(-0.75f, 0.75f);
        }
        //后走横移值
        if (aiData.backHorMove == randomValue)
        {
            aiData.backHorMove = Random.Range(-0.75f, 0.75f);
        }

        //中适应距离
        if(aiData.meleeRange.nearDis==randomValue)
        {
            aiData.meleeRange.nearDis = Random.Range(5f, 10f);
        }
        //中适应距离
        if (aiData.meleeRange.farDis == randomValue)
        {
            // With int arguments Random.Range returns a whole number from 5 to 14, so farDis sits
            // 5 to 14 past nearDis; for example, nearDis 7.3 and a roll of 9 give 16.3. This check
            // must follow the nearDis roll so that it builds on the final value.
            aiData.meleeRange.farDis = aiData.meleeRange.nearDis+Random.Range(5,15);
        }
        //远适应距离
        if (aiData.longRange.nearDis == randomValue)
        {
            // The long-range near edge is measured from the melee near edge, not the melee far
            // edge, so the two bands can overlap; AIControl keeps the current weapon at any
            // distance that matches neither of its switch tests.
            aiData.longRange.nearDis = aiData.meleeRange.nearDis + Random.Range(5, 15);
        }
        //远适应距离
        if (aiData.longRange.farDis == randomValue)
        {
            // This adds the same whole-number offset of 5 to 14, here past longRange.nearDis.
            aiData.longRange.farDis = aiData.longRange.nearDis + Random.Range(5, 15);
        }

        //主手手腕范围
        if (aiData.mainHand.ownSide == randomValue)
        {
            // The wrist limits are compared directly with role.GetMainHandOffset() in MainOwnSide
            // and MainOtherSide, so they share its units.
            aiData.mainHand.ownSide = Random.Range(45f, 90f);
        }
        //主手手腕范围
        if (aiData.mainHand.otherSide == randomValue)
        {
            aiData.mainHand.otherSide = Random.Range(30f, 60f);
        }
        //主手内波值
        if (aiData.mainHand.waveInValue == randomValue)
        {
            // ClampMainHeight uses the wave values as chances: a positive value fires with that
            // probability on each roll, and a negative one fires with the probability of its
            // magnitude.
            aiData.mainHand.waveInValue = Random.Range(-0.25f, 0.25f);
        }
        //主手外波值
        if (aiData.mainHand.waveOutValue == randomValue)
        {
            aiData.mainHand.waveOutValue = Random.Range(-0.25f, 0.25f);
        }
        //主手回正位置
        if (aiData.mainHand.recoverSide == RecoverSide.Ran)
        {
            if(Random.value > 0.5f)
            {
                // A Random recovery side is resolved once here, and RandomAIInfo does not reroll
                // it.
                aiData.mainHand.recoverSide = RecoverSide.OwnSide;
            }
            else
            {
                aiData.mainHand.recoverSide = RecoverSide.BothSides;
            }
        }
        //副手手腕范围
        if (aiData.subHand.ownSide == randomValue)
        {
            // The off hand gets narrower limits than the main hand: 45 to 60 on its own side and
            // 30 to 45 on the other.
            aiData.subHand.ownSide = Random.Range(45f, 60f);
        }
        //副手手腕范围
        if (aiData.subHand.otherSide == randomValue)
        {
            aiData.subHand.otherSide = Random.Range(30f, 45f);
        }
        //副手内波值
        if (aiData.subHand.waveInValue == randomValue)
        {
            aiData.subHand.waveInValue = Random.Range(-0.25f, 0.25f);
        }
        //副手外波值
        if (aiData.subHand.waveOutValue == randomValue)
        {
            aiData.subHand.waveOutValue = Random.Range(-0.25f, 0.25f);
        }
        //副手回正位置
        if (aiData.subHand.recoverSide == RecoverSide.Ran)
        {
            if (Random.value > 0.5f)
            {
                aiData.subHand.recoverSide = RecoverSide.OwnSide;
            }
            else
            {
                aiData.subHand.recoverSide = RecoverSide.BothSides;
            }
        }


        //最终AI数据
        RandomAIInfo();
        //初始化攻击持续时间
        attackStartTime = aiInfo.attackLast;
        //初始化攻击计时
        attackTimer = Random.Range(0, aiInfo.attackGap);
        //初始化数据
        cd = new CleanData();
        //初始化输入
        input = new InputData();
        //获取装备
        equip = GetComponent<Equipment>();
        //获取用于计算的人物
        role = GetComponent<RoleController>();
        //调整人物设定
        if (aiInfo.handState == HandState.Left)
        {
            // InitialByArm receives the same pair of values, in swapped order depending on the
            // chosen main hand.
            role.InitialByArm(1.25f, 0.8f);
        }
        else
        {
            role.InitialByArm(0.8f, 1.25f);
        }
    }

    //随机AI数据方法
    public void RandomAIInfo()
    {
        //视角偏好
        canvasValueHabit = Mathf.Clamp(canvasValueHabit + Random.Range(-0.1f, 0.1f), 0, 8);
        //每次随机AI属性值
        aiInfo = new AIInfo(aiData);
        //攻击间隔
        aiInfo.attackGap *= 0.25f + 5 * Mathf.Pow(Random.value, 3);
        //攻击持续时间
        aiInfo.attackLast *= Random.Range(0.5f, 2);
        //近战攻击距离
        aiInfo.meleeAttackDis *= Random.Range(1f, 1.25f);
        //前走横移值
        aiInfo.forwardHorMove *= Random.Range(0.75f, 1.33f);
        //后走横移值
        aiInfo.backHorMove *= Random.Range(0.75f, 1.33f);
        //中适应距离
        aiInfo.meleeRange.nearDis *= Random.Range(0.8f, 1.25f);
        //中适应距离
        aiInfo.meleeRange.farDis *= Random.Range(0.8f, 1.25f);
        //远适应距离
        aiInfo.longRange.nearDis *= Random.Range(0.8f, 1.25f);
        //远适应距离
        aiInfo.longRange.farDis *= Random.Range(0.8f, 1.25f);

        //主手手腕范围
        aiInfo.mainHand.ownSide *= Random.Range(0.8f, 1.25f);
        //主手手腕范围
        aiInfo.mainHand.otherSide *= Random.Range(0.8f, 1.25f);
        //主手内波值
        aiInfo.mainHand.waveInValue *= Random.Range(0.8f, 1.25f);
        //主手外波值
        aiInfo.mainHand.waveOutValue *= Random.Range(0.8f, 1.25f);

        //副手手腕范围
        aiInfo.subHand.ownSide *= Random.Range(0.8f, 1.25f);
        //副手手腕范围
        aiInfo.subHand.otherSide *= Random.Range(0.8f, 1.25f);
        //副手内波值
        aiInfo.subHand.waveInValue *= Random.Range(0.8f, 1.25f);
        //副手外波值
        aiInfo.subHand.waveOutValue *= Random.Range(0.8f, 1.25f);
    }

    //帧更新
    private void FixedUpdate()
    {
        //判定计数
        if (equipJudgeCounter > 0)
        {
            // WearOrTake sets equipJudgeCounter to 2, so the equipment is re-read on the two steps
            // after a swap input; equipState is refreshed only here, so at other times it can lag
            // the real equipment.
            equipJudgeCounter--;
            GetEquipState();
        }
        //输入清除
        CleanInputData();
        //AI控制
        AIControl();
        //数据转化
        DataProcessing();

        //获得速度
        lastYSpeed = role.GetVelocity();
        // The collider radius follows speed: it is 0.3 up to speed 5, then 0.3 plus 0.09 per unit
        // above 5, reaching 0.75 at 10 and staying there, so speed 7 gives 0.48. The speed is
        // stored after AIControl has run, so AIControl reads the previous step's value.
        float tempCashsZise = 0.3f;
        if (lastYSpeed > 5)
        {
            if (lastYSpeed > 10)
            {
                tempCashsZise = 0.75f;
            }
            else
            {
                tempCashsZise += 0.09f * (lastYSpeed - 5);
            }
        }

        // The radius shrinks at once but grows by a fraction fixedDeltaTime of the gap per step,
        // about 2% with a 0.02 s step.
        if (tempCashsZise < charaCon.radius)
        {
            charaCon.radius = tempCashsZise;
        }else
        {
            charaCon.radius = Mathf.Lerp(charaCon.radius, tempCashsZise, Time.fixedDeltaTime);
        }
        

    }

    //索敌
    void SearchEnemy()
    {
        //作为敌人识别原理更新
        regularTargetTimer += Time.deltaTime;
        // Inside FixedUpdate Time.deltaTime reads as the fixed step. Once the timer passes
        // targetGap, the target button is pressed each step for another 0.25 s and then the timer
        // restarts, so presses come in 0.25 s bursts about every 1.25 s.
        if (regularTargetTimer > targetGap)
        {
            input.x = true;
            if (regularTargetTimer - targetGap > 0.25f)
            {
                regularTargetTimer = 0;
            }
        }
    }

    //AI控制
    void AIControl()
    {
        //约等于自动索敌
        if (!role.IsTargeted() )
        {
            //跟踪敌人
            input.x = true;
            //敌人可识别计时清除
            targetTimer = 0;
            //冲刺取消
            cd.run = false;
            //清除转向信号
            cd.turn = Vector2.zero;

            // Without a target, the target button is pressed every step, the 2 s weapon timer
            // restarts, and held run and wrist turn are dropped. The camera is then scrolled until
            // its canvas value is back within 0.5 of canvasValueHabit, and inside that band no
            // scroll is sent.
            if(camerSet)
            {
                if(camerSet.GetCanvasValue()>canvasValueHabit+0.5f)
                {
                    input.scholl = -1;
                }else if(camerSet.GetCanvasValue() < canvasValueHabit - 0.5f)
                {
                    input.scholl = 1;
                }
            }
        }
        else
        {
            //攻击计时累加
            attackTimer += Time.fixedDeltaTime;

            //获取敌人距离
            targetDis = TargetDis();

            //指向对应攻防状态
            if ( targetTimer < 2)
            {
                // For the first 2 s after a target is found, the weapon follows a single cut at
                // meleeRange.farDis. After that, melee is chosen below longRange.nearDis and
                // ranged above meleeRange.farDis, tested in that order.
                if (targetDis < aiInfo.meleeRange.farDis)
                {
                    //close
                    GetMeleeWeapons();
                }
                else
                {
                    //open
                    GetLongRangeWeapon();
                }
                //默认攻防2s
                targetTimer += Time.deltaTime;
            }
            else if(targetDis < aiInfo.longRange.nearDis)
            {
                //close
                GetMeleeWeapons();
            }
            else if (targetDis > aiInfo.meleeRange.farDis)
            {
                //open
                GetLongRangeWeapon();
            }

            //判定攻防类型
            if ( HoldingMeleeWeapons())
            {
                // attackTimer below attackGap is the guard phase and above it the attack phase; it
                // starts at a random point in the first gap. The guard reach grows with speed:
                // meleeAttackDis 1, limits 60 and 45, defendCaution 0.5, speed 4 and a 0.02 s step
                // give 1 + 0.25·105·0.5·4·0.02 = 2.05. Inside that reach the AI spaces itself,
                // guards, strafes and holds run; outside it drops held input, recenters the wrists
                // and searches.
                if (attackTimer < aiInfo.attackGap)
                {

                    //把挥刀的cd加在判定距离里
                    if (targetDis <= aiInfo.meleeAttackDis + 0.25f*(aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide) * aiInfo.defendCaution * lastYSpeed * Time.fixedDeltaTime )
                    {
                        //距离控制
                        KeepDis(aiInfo.meleeRange.nearDis, aiInfo.meleeRange.farDis);
                        //攻防控制
                        Defend();
                        //横向漂移
                        KeptHorizontalMove();
                        //指向
                        input.run = true;
                    }
                    else
                    {
                        //清除伪输入
                        CleanCDData();
                        //手臂调整
                        RecoverWeaponPos();
                        //索敌
                        SearchEnemy();
                        //距离控制
                        KeepDis(aiInfo.meleeRange.nearDis, aiInfo.meleeRange.farDis);
                    }



                    //距离小于1.5m立刻进入下一阶段
                    if (targetDis < 1.5f)
                    {
                        // Under 1.5 m the guard timer runs at 2.5 times real time, which shortens
                        // the wait before the attack phase.
                        attackTimer += 1.5f * Time.fixedDeltaTime;
                    }
                }
                else
                {
                    // The attack phase uses the same reach formula with attackCaution. Beyond the
                    // reach, KeepDis aims at attackCaution·meleeAttackDis and forward is then
                    // forced to full. Run is held within (2.5 + 2.5·attackCaution)·meleeAttackDis,
                    // which is 3.75 for caution 0.5 and reach 1.
                    if (targetDis >= aiInfo.meleeAttackDis + 0.25f*(aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide) * aiInfo.attackCaution * lastYSpeed* Time.fixedDeltaTime)
                    {
                        KeepDis( aiInfo.attackCaution * aiInfo.meleeAttackDis, aiInfo.attackCaution * aiInfo.meleeAttackDis);
                        input.move.y = 1;
                        if (targetDis<(2.5f + 2.5f*aiInfo.attackCaution)*aiInfo.meleeAttackDis)
                        {
                            input.run = true;
                        }
                        //清除伪输入
                        CleanCDData();
                        //手部调整
                        RecoverWeaponPos();
                        //索敌
                        SearchEnemy();
                    }
                    else
                    {

                        // Within reach, the spacing band runs from attackCaution·meleeAttackDis
                        // out to meleeAttackDis. Attack runs before the countdown, so a countdown
                        // the last attack left negative is reloaded before it is decremented.
                        KeepDis( aiInfo.attackCaution * aiInfo.meleeAttackDis, aiInfo.meleeAttackDis);
                        Attack();
                        input.run = true;
                        attackStartTime -= Time.fixedDeltaTime;
                        // When the countdown ends, held input is dropped, the guard phase
                        // restarts, the traits are rerolled and the double-sword hand alternates.
                        // RandomAIInfo scales attackGap by 0.25 + 5·v³ with v uniform, so the next
                        // gap is 0.25 to 5.25 times the base and usually short: v = 0.5 gives
                        // 0.875.
                        if (attackStartTime <= 0)
                        {
                            CleanCDData();
                            attackTimer = 0;
                            RandomAIInfo();
                            attackMain = !attackMain;
                        }
                        KeptHorizontalMove();
                    }

                }

                // With a melee weapon the camera band is one unit lower: scroll -1 above habit-0.5
                // and +1 below habit-1.5.
                if (camerSet)
                {
                    if (camerSet.GetCanvasValue() > canvasValueHabit - 0.5f)
                    {
                        input.scholl = -1;
                    }
                    else if (camerSet.GetCanvasValue() < canvasValueHabit - 1.5f)
                    {
                        input.scholl = 1;
                    }
                }
            }
            else if ( HoldingLongrangeWeapon())
            {
                //远攻距离设置
                if (equip.ArrowNum() == 0 && equip.GetHolding(aiInfo.handState, false) && !equip.GetHolding(aiInfo.handState, false).IsArrowOn())
                {
                    // The AI falls back to melee only when the arrow count is 0, an off-hand item
                    // exists and its IsArrowOn is false; the ranged spacing and search below still
                    // run on this step.
                    GetMeleeWeapons();
                }


                //距离控制
                KeepDis(aiInfo.longRange.nearDis, aiInfo.longRange.farDis);
                //索敌
                SearchEnemy();

                // While ranged, the camera is scrolled down whenever its canvas value is above 0.
                if (camerSet && camerSet.GetCanvasValue() > 0 )
                {
                    input.scholl = -1;
                }
            }

        }

    }

    //防御方法
    void Defend()
    {
        // The guard posture depends on the equipment. A long sword is held two-handed; double
        // swords flip a coin each step between two-handed and the off hand; single sword and bow
        // use the main hand; sword and shield use the off hand. HoldTwoHand presses defend, which
        // DataProcessing keeps while clearing attack and recover.
        if(equipState == EquipState.LongSword)
        {
            //双手持剑
            HoldTwoHand();
            //调整主手高度
            ClampMainHeight();
        }
        else if (equipState == EquipState.DoubleSword)
        {
            if (Random.value > 0.5f)
            {
                //主手持剑
                HoldTwoHand();
                //调整主手高度
                ClampMainHeight();
            }
            else
            {
                //副手手持剑
                HoldSubHand();
                //调整副手高度
                ClampSubHeight();
            }
        }
        else if (equipState == EquipState.SingleSword)
        {
            //主手持剑
            HoldMainHand();
        }
        else if (equipState == EquipState.SwordShield)
        {
            //副手持剑
            HoldSubHand();
        }
        else if (equipState == EquipState.Bow)
        {
            //主手持剑
            HoldMainHand();
        }

        // Here WaveOut moves a wrist toward its own side and WaveIn toward the other side, so a
        // main wrist past either limit is turned back; the turn is written to cd and keeps acting
        // on later steps.
        if (MainOwnSide())
        {
            //人体外部
            WaveIn();
        }
        else if (MainOtherSide())
        {
            //人体内部
            WaveOut();
        }

        // Strafing is added only when forward or back input is below 0.25.
        if (Mathf.Abs(input.move.y) < 0.25f)
        {
            //前后移动的同时，横移
            KeptHorizontalMove();
        }

    }

    //攻击方法
    void Attack()
    {
        //随机左右
        if (attackStartTime<0)
        {
            // The reload happens only when the previous attack left the countdown negative, and it
            // uses the aiInfo rolled as that attack ended.
            attackStartTime = aiInfo.attackLast;
        }

        // With double swords attackMain picks the hand, and it flips after each attack. The off
        // hand calls WaveOut and WaveIn the other way round from the main hand, because the turn
        // signs are set per main hand.
        if (equipState == EquipState.DoubleSword)
        {
            if (attackMain)
            {
                //主手持剑
                HoldMainHand();
                //调整主手方位
                if (MainOwnSide())
                {
                    //人体外部
                    WaveIn();
                }
                else if (MainOtherSide())
                {
                    //人体内部
                    WaveOut();
                }
                //调整主手高度
                ClampMainHeight();
            }
            else
            {
                //副手手持剑
                HoldSubHand();
                //调整副手方位
                if (SubOwnSide())
                {
                    //人体外部
                    WaveOut();
                }
                else if (SubOtherSide())
                {
                    //人体内部
                    WaveIn();
                }
                //调整副手高度
                ClampSubHeight();
            }
        }
        else
        {
            //主手持剑
            HoldMainHand();
            //调整主手方位
            if (MainOwnSide())
            {
                //人体外部
                WaveIn();
            }
            else if (MainOtherSide())
            {
                //人体内部
                WaveOut();
            }
            //调整主手高度
            ClampMainHeight();
        }

        if (Mathf.Abs(input.move.y) < 0.25f)
        {
            //前后移动的同时，横移
            KeptHorizontalMove();
        }



    }

    //调整手腕位置
    void RecoverWeaponPos()
    {
        //对应装备
        if (equipState == EquipState.DoubleSword)
        {
            // The double-sword wrists take turns: recoverSub picks which wrist is corrected, and
            // subCounter, which both share, counts steps once that wrist is in place. From 5 it
            // reaches -1 after six decrements and the swap comes on the seventh step; the first
            // swap comes sooner because subCounter starts at 0.
            if (recoverSub==false)
            {
                //主手回正可能性
                if (aiInfo.mainHand.recoverSide == RecoverSide.OwnSide)
                {
                    //内部回正
                    if (!MainOwnSide())
                    {
                        //持武器
                        HoldMainHand();
                        //手腕外翻
                        WaveOut();
                    }
                    //确保切换到主手，且主手手臂内侧
                    else if (subCounter < 0)
                    {
                        //切换手臂
                        recoverSub = true;
                        //回正间隔
                        subCounter = 5;
                    }
                    //减少计数
                    else
                    {
                        subCounter--;
                    }
                }
                else if (!MainOwnSide() && !MainOtherSide())
                {
                    // In both-sides mode, a wrist between the two limits is pushed further the way
                    // it already leans until it passes that limit, and an offset of exactly 0 gets
                    // no push.
                    if ( aiInfo.handState == HandState.Left)
                    {
                        if (role.GetMainHandOffset() > 0)
                        {
                            HoldMainHand();
                            //手腕外翻
                            WaveOut();
                        }
                        else if (role.GetMainHandOffset() < 0)
                        {
                            //持武器
                            HoldMainHand();
                            WaveIn();
                        }
                    }
                    else
                    {
                        if (role.GetMainHandOffset() < 0)
                        {
                            //持武器
                            HoldMainHand();
                            //手腕外翻
                            WaveOut();
                        }
                        else if (role.GetMainHandOffset() > 0)
                        {
                            //持武器
                            HoldMainHand();
                            //手腕内翻
                            WaveIn();
                        }
                    }
                }
                else if (subCounter < 0)
                {
                    //切换手臂
                    recoverSub = true;
                    //回正间隔
                    subCounter = 5;
                }
                else
                {
                    subCounter--;
                }
                //调整手臂高度
                ClampMainHeight();
            }
            


            else
            {
                //副手回正可能性
                if (aiInfo.subHand.recoverSide == RecoverSide.OwnSide)
                {
                    //内部回正
                    if (!SubOwnSide())
                    {
                        //持武器
                        HoldSubHand();
                        //手腕外翻
                        WaveOut();
                    }
                    //确保切换到主手，且副手手臂内侧
                    else if (subCounter < 0)
                    {
                        //切换手臂
                        recoverSub = false;
                        //回正间隔
                        subCounter = 5;
                    }
                    //减少计数
                    else
                    {
                        subCounter--;
                    }
                }
                else if (!SubOwnSide() && !SubOtherSide())
                {
                    if (aiInfo.handState == HandState.Left)
                    {
                        if (role.GetSubHandOffset() > 0)
                        {
                            //持武器
                            HoldSubHand();
                            //手腕外翻
                            WaveOut();
                        }
                        else if (role.GetSubHandOffset() < 0)
                        {
                            //持武器
                            HoldSubHand();
                            //手腕内翻
                            WaveIn();
                        }
                    }
                    else
                    {
                        if (role.GetSubHandOffset() < 0)
                        {
                            //持武器
                            HoldSubHand();
                            //手腕外翻
                            WaveOut();
                        }
                        else if (role.GetSubHandOffset() > 0)
                        {
                            //持武器
                            HoldSubHand();
                            //手腕内翻
                            WaveIn();
                        }
                    }
                }
                else if (subCounter < 0)
                {
                    //切换手臂
                    recoverSub = false;
                    //回正间隔
                    subCounter = 5;
                }
                else
                {
                    subCounter--;
                }
                //调整手臂高度
                ClampSubHeight();
            }
        }
        else
        {
            //主手回正可能性
            if (aiInfo.mainHand.recoverSide == RecoverSide.OwnSide)
            {
                //内部回正
                if (!MainOwnSide())
                {
                    //持武器
                    HoldMainHand();
                    //手腕外翻
                    WaveOut();
                }
            }
            else if (!MainOwnSide() && !MainOtherSide())
            {
                // Single-weapon setups have no wrist rotation or counter: only the main wrist is
                // corrected, and its height is clamped every step.
                if ( aiInfo.handState == HandState.Left)
                {
                    if (role.GetMainHandOffset() > 0)
                    {
                        HoldMainHand();
                        //手腕外翻
                        WaveOut();
                    }
                    else if (role.GetMainHandOffset() < 0)
                    {
                        //持武器
                        HoldMainHand();
                        WaveIn();
                    }
                }
                else
                {
                    if (role.GetMainHandOffset() < 0)
                    {
                        //持武器
                        HoldMainHand();
                        //手腕外翻
                        WaveOut();
                    }
                    else if (role.GetMainHandOffset() > 0)
                    {
                        //持武器
                        HoldMainHand();
                        //手腕内翻
                        WaveIn();
                    }
                }
            }
            //调整手臂高度
            ClampMainHeight();
        }

    }

    //持武器
    void HoldMainHand()
    {
        // The attack button drives the left hand and recover drives the right, so the main hand's
        // button follows handState; HoldSubHand and WearOrTake use the same mapping.
        if (aiInfo.handState == HandState.Left)
        {
            input.attack = true;
        }
        else
        {
            input.recover = true;
        }
    }
    //持副手武器
    void HoldSubHand()
    {
        if (aiInfo.handState == HandState.Left)
        {
            input.recover = true;
        }
        else
        {
            input.attack = true;
        }
    }
    //双手持剑
    void HoldTwoHand()
    {
        input.defend = true;
    }

    //主手处于手外部侧
    bool MainOwnSide()
    {
        // The side limits are mirrored by hand. For a left main hand, its own side is a positive
        // offset beyond ownSide and the other side is a negative offset beyond otherSide, and a
        // right hand flips both signs. With limits 60 and 45, a left-hand offset of 70 is own
        // side, -50 is other side, and 10 is neither.
        if ( aiInfo.handState == HandState.Left )
        {
            return role.GetMainHandOffset() > aiInfo.mainHand.ownSide;
        }
        else
        {
            return role.GetMainHandOffset() < -aiInfo.mainHand.ownSide;
        }

    }
    //主手处于手内部侧
    bool MainOtherSide()
    {
        if (aiInfo.handState == HandState.Left)
        {
            return role.GetMainHandOffset() < -aiInfo.mainHand.otherSide;
        }
        else
        {
            return role.GetMainHandOffset() > aiInfo.mainHand.otherSide;
        }
    }

    //副手处于手外部侧
    bool SubOwnSide()
    {
        // The off-hand tests use the signs opposite to the main hand's, since the off hand is the
        // other arm.
        if (aiInfo.handState == HandState.Left)
        {
            return role.GetSubHandOffset() < -aiInfo.subHand.ownSide;
        }
        else
        {
            return role.GetSubHandOffset() > aiInfo.subHand.ownSide;
        }
    }
    //副手处于手内部侧
    bool SubOtherSide()
    {
        if (aiInfo.handState == HandState.Left)
        {
            return role.GetSubHandOffset() > aiInfo.subHand.otherSide;
        }
        else
        {
            return role.GetSubHandOffset() < -aiInfo.subHand.otherSide;
        }
    }

    //调整主手高度
    void ClampMainHeight()
    {
        //-45<offset<45
        float finalHeight = -0.15f; 
        //默认移动方向
        bool move = true;
        // The default target height is -0.15. move is true when cd.turn.x has the sign that WaveIn
        // gives this hand; only then is waveInValue rolled, and otherwise waveOutValue is. A
        // failed roll keeps the default.
        if (aiInfo.handState == HandState.Left)
        {
            move = cd.turn.x > 0;
        }
        else
        {
            move = cd.turn.x < 0;
        }
        //移动方向内波AI
        if (move)
        {
            // A new chance is rolled on every call. The height is the distance from a limit
            // divided by the full span ownSide + otherSide: with limits 60 and 45 and an own-side
            // offset of 70, |60 − 70| / 105 ≈ 0.095, and 0.095 − 0.5 − 0.15 ≈ −0.555.
            if (aiInfo.mainHand.waveInValue > 0 && Random.value < aiInfo.mainHand.waveInValue)
            {
                if (MainOwnSide())
                {
                    //放外侧的可能性 ownSide~otherSide => 0~1
                    finalHeight = (Mathf.Abs(aiInfo.mainHand.ownSide - role.GetMainHandOffset())/(aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide)) - 0.5f;
                }
                else
                {
                    //放内侧的可能性
                    finalHeight = 0.5f -  Mathf.Abs(aiInfo.mainHand.otherSide - role.GetMainHandOffset()) / (aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide);
                }

                finalHeight -= 0.15f;
            }
            else if (aiInfo.mainHand.waveInValue<0 && Random.value > 1 + aiInfo.mainHand.waveInValue)
            {
                if (MainOwnSide())
                {
                    //放内侧的可能性
                    finalHeight = 0.5f - Mathf.Abs(aiInfo.mainHand.ownSide - role.GetMainHandOffset()) / (aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide);
                }
                else
                {
                    //放外侧的可能性
                    finalHeight = Mathf.Abs(aiInfo.mainHand.otherSide - role.GetMainHandOffset()) / (aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide) - 0.5f;
                }

                finalHeight -= 0.15f;
            }
        }
        //内波值小于0 则为回自身
        else if (aiInfo.mainHand.waveOutValue<0 && Random.value > 1 + aiInfo.mainHand.waveOutValue)
        {
            if (MainOwnSide())
            {
                //放外侧的可能性 ownSide~otherSide => 0~1
                finalHeight = Mathf.Abs(aiInfo.mainHand.ownSide - role.GetMainHandOffset()) / (aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide) - 0.5f;
            }
            else
            {
                //放内侧的可能性
                finalHeight = 0.5f - Mathf.Abs(aiInfo.mainHand.otherSide - role.GetMainHandOffset()) / (aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide);
            }

            finalHeight -= 0.15f;
        }
        //内波值大于0 则为回对手
        else if ( aiInfo.mainHand.waveOutValue > 0 && Random.value < aiInfo.mainHand.waveOutValue)
        {
            if (MainOwnSide())
            {
                //放外侧的可能性
                finalHeight = 0.5f - Mathf.Abs(aiInfo.mainHand.ownSide - role.GetMainHandOffset()) / (aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide);
            }
            else
            {
                //放外侧的可能性 ownSide~otherSide => 0~1
                finalHeight = Mathf.Abs(aiInfo.mainHand.otherSide - role.GetMainHandOffset()) / (aiInfo.mainHand.ownSide + aiInfo.mainHand.otherSide) - 0.5f;
            }

            finalHeight -= 0.15f;
        }


        // Any height gap becomes a vertical stick push of 5 times its size through WaveUp or
        // WaveDown; these write input, not cd, so the push lasts one step. A zero gap sends
        // nothing and holds no hand.
        if (role.GetMainHandHeight() - finalHeight > 0)
        {
            HoldMainHand();
            WaveDown(Mathf.Abs(role.GetMainHandHeight() - finalHeight));
        }else if( finalHeight - role.GetMainHandHeight() > 0)
        {
            HoldMainHand();
            WaveUp(Mathf.Abs(role.GetMainHandHeight() - finalHeight));
        }
    }

    //调整副手高度
    void ClampSubHeight()
    {
        //-45<offset<45
        float finalHeight = 0;
        //默认移动方向
        bool move = false;
        // This is ClampMainHeight for the off hand, with the turn-sign test flipped and a default
        // of 0. Every target is lowered by a further 0.25, so the default ends at -0.25 and a
        // rolled target sits 0.4 below the same formula.
        if (aiInfo.handState == HandState.Right)
        {
            move = cd.turn.x > 0;
        }
        else
        {
            move = cd.turn.x < 0;
        }
        //移动方向内波AI
        if (move)
        {
            if (aiInfo.subHand.waveInValue > 0 && Random.value < aiInfo.subHand.waveInValue)
            {
                if (SubOwnSide())
                {
                    //放外侧的可能性 ownSide~otherSide => 0~1
                    finalHeight = (Mathf.Abs(aiInfo.subHand.ownSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide)) - 0.5f;
                }
                else
                {
                    //放内侧的可能性
                    finalHeight = 0.5f - Mathf.Abs(aiInfo.subHand.otherSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide);
                }

                finalHeight -= 0.15f;
            }
            else if (aiInfo.subHand.waveInValue < 0 && Random.value > 1 + aiInfo.subHand.waveInValue)
            {
                if (SubOwnSide())
                {
                    //放内侧的可能性
                    finalHeight = 0.5f - Mathf.Abs(aiInfo.subHand.ownSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide);
                }
                else
                {
                    //放外侧的可能性
                    finalHeight = Mathf.Abs(aiInfo.subHand.otherSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide) - 0.5f;
                }

                finalHeight -= 0.15f;
            }
        }
        //内波值小于0 则为回自身
        else if (aiInfo.subHand.waveOutValue < 0 && Random.value > 1 + aiInfo.subHand.waveOutValue)
        {
            if (SubOwnSide())
            {
                //放外侧的可能性 ownSide~otherSide => 0~1
                finalHeight = Mathf.Abs(aiInfo.subHand.ownSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide) - 0.5f;
            }
            else
            {
                //放内侧的可能性
                finalHeight = 0.5f - Mathf.Abs(aiInfo.subHand.otherSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide);
            }

            finalHeight -= 0.15f;
        }
        //内波值大于0 则为回对手
        else if (aiInfo.subHand.waveOutValue > 0 && Random.value < aiInfo.subHand.waveOutValue)
        {
            if (SubOwnSide())
            {
                //放外侧的可能性
                finalHeight = 0.5f - Mathf.Abs(aiInfo.subHand.ownSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide);
            }
            else
            {
                //放外侧的可能性 ownSide~otherSide => 0~1
                finalHeight = Mathf.Abs(aiInfo.subHand.otherSide - role.GetSubHandOffset()) / (aiInfo.subHand.ownSide + aiInfo.subHand.otherSide) - 0.5f;
            }

            finalHeight -= 0.15f;
        }

        finalHeight -= 0.25f;

        if (role.GetSubHandHeight() - finalHeight > 0)
        {
            HoldSubHand();
            // The stick is written directly, with the same gain of 5 that WaveUp and WaveDown use.
            input.turn.y = -5 * Mathf.Abs(role.GetSubHandHeight() - finalHeight);
        }
        else if (finalHeight - role.GetSubHandHeight() > 0)
        {
            HoldSubHand();
            input.turn.y = 5 * Mathf.Abs(role.GetSubHandHeight() - finalHeight);
        }
    }

    //手腕进行内翻
    void WaveIn()
    {

        // A held horizontal wrist turn of ±1, mirrored by hand, is set in cd; it stays until
        // CleanCDData or a later wave call, and the height clamps read its sign.
        if (aiInfo.handState == HandState.Left)
        {
            cd.turn.x = 1;
        }
        else
        {
            cd.turn.x = -1;
        }
    }

    //手腕进行外翻
    void WaveOut()
    {
        if (aiInfo.handState == HandState.Left)
        {
            cd.turn.x = -1;
        }
        else
        {
            cd.turn.x = 1;
        }
    }

    //调整手腕高度
    void WaveUp(float v)
    {
        // The vertical turn is a one-step value of 5 times the height gap, so a gap of 0.2 gives
        // 1; DataProcessing does not cap turn.
        input.turn.y = 5 * v;
    }
    //调整手腕高度
    void WaveDown(float v)
    {
        input.turn.y = -5 * v;
    }

    //保持一定距离
    void KeepDis(float nearDis, float farDis)
    {
        // KeepDis backs off inside nearDis and closes in beyond farDis, at a speed equal to the
        // shortfall, which DataProcessing later caps at length 1. Run is pressed when the
        // shortfall exceeds an eighth of the limit: nearDis 8 at distance 6 leaves 2, which is
        // above 1, so run is held.
        float disToMove = 0;
        if (targetDis < nearDis)
        {
            disToMove = (nearDis - targetDis);
            input.move = disToMove * 1 * new Vector2(0, -1);
            if (disToMove > 0.125f * nearDis)
            {
                input.run = true;
            }


            // The strafe drifts by a random step, is clamped to [-0.5·backHorMove, backHorMove],
            // then multiplied by 1.5 and stored. For a positive backHorMove it therefore stays
            // within -0.75 to 1.5 times that value. horizontalMove is shared with the other band
            // and with KeptHorizontalMove.
            horizontalMove = 1.5f * Mathf.Clamp(horizontalMove + Time.fixedDeltaTime * Random.Range(-aiInfo.backHorMove, aiInfo.backHorMove), -0.5f * aiInfo.backHorMove, aiInfo.backHorMove);
            HorizontalMove(horizontalMove);

        }
        else if (targetDis > farDis)
        {
            disToMove = (targetDis - farDis);
            input.move = disToMove * 1 * new Vector2(0, 1);
            if (disToMove > 0.125f * farDis)
            {
                input.run = true;
            }
        }
        else
        {
            // Inside the band the same drift uses forwardHorMove with a factor of 2.5, so for a
            // positive value it ranges from -1.25 to 2.5 times it; cd.run is dropped here.
            horizontalMove = 2.5f * Mathf.Clamp(horizontalMove + Time.fixedDeltaTime * Random.Range(-aiInfo.forwardHorMove, aiInfo.forwardHorMove), -0.5f * aiInfo.forwardHorMove, aiInfo.forwardHorMove);

            HorizontalMove(horizontalMove);

            cd.run = false;

        }

        // Within 2.5 m any movement is scaled to exactly unit length, so small corrections become
        // full-speed steps, while a zero move stays zero.
        if (targetDis < 2.5f)
        {
            if (input.move.magnitude > 0)
            {
                input.move *= (1 / input.move.magnitude);
            }
            cd.run = true;
        }
    }

    //横向移动趋势
    void HorizontalMove(float value)
    {
        // The strafe has a floor tied to forward or back speed: when retreating its size is at
        // least defendCaution·|move.y|, and when advancing at least attackCaution·|move.y|. For
        // move.y = -2, defendCaution 0.5 and value 0.3, it becomes 1.0. Mathf.Sign returns 1 for
        // 0, so a zero strafe is raised on the positive side.
        if (input.move.y < 0 || cd.move.y < 0)
        {
            if (Mathf.Abs(value) < aiInfo.defendCaution * Mathf.Abs(input.move.y))
            {
                value = aiInfo.defendCaution * Mathf.Sign(value) * Mathf.Abs(input.move.y);
            }
        }
        else if (input.move.y > 0 || cd.move.y > 0)
        {
            if (Mathf.Abs(value) < aiInfo.attackCaution * Mathf.Abs(input.move.y))
            {
                value = aiInfo.attackCaution * Mathf.Sign(value) * Mathf.Abs(input.move.y);
            }
        }


        input.move.x = value;
    }

    //横向移动
    void KeptHorizontalMove()
    {
        // Both hand branches shift horizontalMove toward the sign of the main-hand offset at 5 per
        // second, so with a 0.02 s step a full swing from -1 to 1 takes 20 steps. The result is
        // clamped to [-1, 1] and then passed through the strafe floor.
        if (aiInfo.handState == HandState.Left)
        {
            if ( role.GetMainHandOffset() > 0)
            {
                horizontalMove += 5*Time.fixedDeltaTime;
            }
            else if( role.GetMainHandOffset() < 0)
            {
                horizontalMove -= 5 * Time.fixedDeltaTime;
            }
        }
        else
        {
            if (role.GetMainHandOffset() < 0)
            {
                horizontalMove -= 5 * Time.fixedDeltaTime;
            }
            else if ( role.GetMainHandOffset() > 0)
            {
                horizontalMove += 5 * Time.fixedDeltaTime;
            }
        }
        horizontalMove = Mathf.Clamp(horizontalMove, -1, 1);
        HorizontalMove(horizontalMove);
    }

    //获取对应装备类型
    void GetEquipState()
    {
        //获取武器类型
        if (equip.GetHolding(aiInfo.handState, true))
        {
            // A sword in the main slot gives LongSword if two-handed; otherwise the off-hand item
            // gives DoubleSword or SwordShield, and an empty off hand gives SingleSword. An empty
            // main slot with a bow in the other slot gives Bow. Any other combination, such as a
            // non-sword main item or another off-hand type, leaves equipState unchanged.
            if (equip.GetHolding(aiInfo.handState, true).GetWeaponType() == WeaponType.Sword)
            {
                if ( equip.GetHolding(aiInfo.handState, true).GetWeaponHand() == WeaponHand.TwoHand)
                {
                    equipState = EquipState.LongSword;
                }
                else if (equip.GetHolding(aiInfo.handState, false))
                {
                    if (equip.GetHolding(aiInfo.handState, false).GetWeaponType() == WeaponType.Sword)
                    {
                        equipState = EquipState.DoubleSword;
                    }
                    else if (equip.GetHolding(aiInfo.handState, false).GetWeaponType() == WeaponType.Shield)
                    {
                        equipState = EquipState.SwordShield;
                    }
                }
                else
                {
                    equipState = EquipState.SingleSword;
                }
            }
            
        }else if (equip.GetHolding(aiInfo.handState, false) && equip.GetHolding(aiInfo.handState, false).GetWeaponType() == WeaponType.Bow)
        {
            equipState = EquipState.Bow;
        }

    }

    //当前持有对应武器
    bool HoldingMeleeWeapons()
    {
        // Melee and ranged are judged from the last equipState, so they lag a swap until
        // GetEquipState re-reads it.
        if (equipState == EquipState.LongSword
            || equipState == EquipState.DoubleSword
            || equipState == EquipState.SingleSword
            || equipState == EquipState.SwordShield)
        {
            return true;
        }
        return false;
    }

    //当前持有对应武器
    bool HoldingLongrangeWeapon()
    {
        if (equipState == EquipState.Bow)
        {
            return true;
        }
        return false;
    }

    //拿近战兵器
    void GetMeleeWeapons()
    {

        // With melee weapons available, a non-sword main item is toggled, an empty main slot is
        // filled, and a one-handed sword with an empty off hand draws a second weapon when more
        // than one melee weapon exists. With none, it defers to GetLongRangeWeapon, which never
        // calls back while it has ranged weapons, so the two cannot loop; with neither kind,
        // nothing happens.
        if (equip.MeleeWeaponNum() > 0)
        {
            //当前选择的手中持有武器
            if (equip.GetHolding(aiInfo.handState, true))
            {
                if (equip.GetHolding(aiInfo.handState, true).GetWeaponType() != WeaponType.Sword)
                {
                    WearOrTake(aiInfo.handState);
                }
                else if (equip.GetHolding(aiInfo.handState, true).GetWeaponHand() == WeaponHand.OneHand
                    && !equip.GetHolding(aiInfo.handState, false)
                    && equip.MeleeWeaponNum()>1)
                {
                    WearOrTake(aiInfo.handState,false);
                }
            //当前选择的手中为空
            }
            else
            {
                WearOrTake( aiInfo.handState );
            }
        }
        else if (equip.LongRangeWeaponNum() > 0)
        {
            GetLongRangeWeapon();
        }

        return;
    }

    //拿远程武器
    void GetLongRangeWeapon()
    {
        // Ranged use needs an empty main slot and a bow in the other slot, matching the Bow test
        // in GetEquipState. So anything in the main slot is toggled first, and then a non-bow or
        // empty off-hand slot is toggled.
        if (equip.LongRangeWeaponNum() > 0)
        {
            //当前选择的手中持有武器
            if (equip.GetHolding(aiInfo.handState, true))
            {
                WearOrTake(aiInfo.handState);
            }
            //当前选择的手中为空
            else
            {
                if (equip.GetHolding(aiInfo.handState, false))
                {
                    if (equip.GetHolding(aiInfo.handState, false).GetWeaponType() != WeaponType.Bow)
                    {
                        WearOrTake(aiInfo.handState, false);
                    }
                }else
                {
                    WearOrTake(aiInfo.handState, false);
                }
            }
        }
        else if (equip.MeleeWeaponNum() > 0)
        {
            GetMeleeWeapons();
        }

        return;
    }

    //收武器或者手抓武器
    void WearOrTake( HandState hand, bool mainHand = true)
    {
        //输入清除
        input.attack = false;
        // The hold buttons are cleared so that only the chosen hand's button is pressed, and the
        // off-hand choice uses the same mapping of attack to left and recover to right.
        input.recover = false;
        input.defend = false;
        if (mainHand)
        {
            //攻击注入
            if (hand == HandState.Left)
            {
                input.attack = true;
            }
            //防御注入
            else
            {
                input.recover = true;
            }
        }
        else
        { 
            if (hand == HandState.Right)
            {
                input.attack = true;
            }
            //防御注入
            else
            {
                input.recover = true;
            }
        }
        //判断是否到2 动作计数
        if (equipCounter < 1)
        {
            // equipCounter cycles 0, 1, then press y and set -1, then 0 again, so y is pressed on
            // the second call and every third call after that, while the hand button is pressed on
            // every call.
            equipCounter++;
        }
        //关键注入
        else if (equipCounter == 1)
        {
            input.y = true;
            equipCounter = -1;
        }
        //判定是否获取武器
        equipJudgeCounter = 2;
    }


    //敌人距离
    float TargetDis()
    {
        // The distance is measured on the ground plane only, ignoring height, and -1 means no
        // target.
        if ( role.IsTargeted() )
        {
            return (new Vector2(transform.position.x - role.GetTarget().position.x, transform.position.z - role.GetTarget().position.z).magnitude);
        }
        else
        {
            return -1;
        }
    }

    //清除伪输入
    void CleanCDData()
    {
        // Everything held in cd is dropped, including the wrist turn and the border push from
        // OnControllerColliderHit.
        cd.x = false;
        cd.y = false;
        cd.jump = false;
        cd.squat = false;
        cd.attack = false;
        cd.recover = false;
        cd.run = false;
        cd.defend = false;
        cd.move = Vector2.zero;
        cd.turn = Vector2.zero;
        cd.scholl = 0;
    }

    //清除真实输入
    void CleanInputData()
    {
        // Each step's input starts as a copy of cd, so held values are the base that AIControl
        // adds to or overwrites. The smoothing fields of InputData are not touched here and carry
        // over between steps.
        input.x = cd.x;
        input.y = cd.y;
        input.jump = cd.jump;
        input.squat = cd.squat;
        input.attack = cd.attack;
        input.recover = cd.recover;
        input.run = cd.run;
        input.defend = cd.defend;
        input.move = cd.move;
        input.turn = cd.turn;
        input.scholl = cd.scholl;
    }

    //数据转化
    void DataProcessing()
    {

        // cd.run is cleared whenever cd.move is under 0.1, and in this code cd.move is only
        // nonzero after a border hit; input.run needs its own move of at least 0.1.
        if (cd.move.magnitude < 0.1f)
        {
            cd.run = false;
        }

        if (input.move.magnitude < 0.1f)
        {
            input.run = false;
        }


        // Both move vectors are capped to unit length after AIControl, so the shortfall-based
        // speeds from KeepDis top out at 1.
        if ( cd.move.magnitude > 1)
        {
            cd.move *= (1 / cd.move.magnitude);
        }

        if ( input.move.magnitude > 1)
        {
            input.move *= (1 / input.move.magnitude);
        }


        //动画计数
        //运动方向
        frameCount = Time.frameCount % countNum;
        //多帧速度计算
        frameCount2 = Time.frameCount % 3;
        //平滑方向
        input.moveD = GetAngle(input.move, input.moveD);
        //记录角度
        input.moveDR[frameCount] = input.moveD;
        //计算角度
        input.moveA = 0;
        // The last countNum stored angles are averaged with equal weight, each as its turn from
        // moveD, so angles either side of the 0/360 seam average near it. The slots are indexed by
        // Time.frameCount, which counts rendered frames, so several fixed steps in one frame
        // overwrite the same slot.
        for (int p = 0; p < countNum; p++)
        {
            input.moveA += 1f / countNum * Angle.Minus(input.moveDR[p], input.moveD);
        }
        input.moveA = Angle.Plus(input.moveD, input.moveA);
        //平滑速度
        input.moveV = GetValue(input.move,input.moveD);
        //记录速度
        input.moveVR[frameCount2] = input.moveV;
        //进入跑步
        if ( input.runP == false)
        {
            // Of the three speed slots, v1 is the oldest, v2 the previous and v3 the current. A
            // dip then a rise of more than 0.2, such as 0.9, 0.5, 0.8, with the heading within 45
            // of the average, sets runP; nothing here clears runP.
            float v1 = input.moveVR[(frameCount2 + 1) % 3];
            float v2 = input.moveVR[(frameCount2 + 2) % 3];
            float v3 = input.moveVR[(frameCount2) % 3];
            if (v1 > v2 && v3 - v2 > 0.2 && Mathf.Abs(Angle.Minus(input.moveD, input.moveA)) < 45)
            {
                input.runP = true;
            }
        }

        //平滑方向
        input.turnD = GetAngle(input.turn, input.turnD);
        //记录方向
        input.turnDR[frameCount] = input.turnD;
        //计算角度
        input.turnA = 0;
        for (int p = 0; p < countNum; p++)
        {
            input.turnA += 1f / countNum * input.turnDR[p];
        }
        //速度计算 确保转向与移动方向一致
        input.turnV = GetValue(input.turn, input.moveD);

        //锁定
        if (input.attack && input.recover)
        {
            // Order matters: attack plus recover becomes defend, and defend then clears both, so
            // the pair never reaches the output; in the same way, jump plus squat becomes run and
            // run then clears both.
            input.defend = true;
        }
        //防止方向干扰
        if(input.defend)
        {
            input.attack = false;
            input.recover = false;
        }
        //同时按跳蹲开始跑动
        if (input.jump && input.squat)
        {
            input.run = true;
        }
        //防止方向干扰
        if (input.run)
        {
            input.jump = false;
            input.squat = false;
        }

    }

    float GetAngle(Vector2 vDir, float oriAngle)
    {
        // Directions shorter than 0.1 keep the previous angle, so a released stick does not reset
        // the heading.
        if (vDir.magnitude >= 0.1f)
        {
            return Angle.GetV2(vDir); ;
        }
        return oriAngle;
    }

    float GetValue(Vector2 vDir, float oriAngle)
    {
        // The result is the stick length times the absolute Angle.Sin for angles in (45,135) or
        // (225,315), and times the absolute Angle.Cos otherwise. A nonzero vector shorter than 0.1
        // falls back to oriAngle, which for turnV is the move heading.
        if (vDir == Vector2.zero)
        {
            return 0;
        }
        float ans = 0;
        float angle = GetAngle(vDir, oriAngle);

        if (angle > 45 && angle < 135 || angle > 225 && angle < 315)
        {
            ans = Angle.Sin(angle);
        }
        else
        {
            ans = Angle.Cos(angle);
        }

        ans = Mathf.Abs(ans);

        return ans * vDir.magnitude;
    }

    public InputData GetInput()
    {
        return input;
    }

    public void SetCamera(CameraSet c)
    {
        // The camera is stored and its SetAI is called; with no camera set, the scroll logic in
        // AIControl is skipped.
        camerSet = c;
        c.SetAI();
    }

    //AI用内部碰撞器
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        
        // Touching a Border-layer object turns any strafe into a full ±1 in the same direction and
        // also writes it to cd, so the push persists until CleanCDData; a zero strafe is left
        // alone.
        if (hit.gameObject.layer == LayerMask.NameToLayer("Border"))
        {
            if (input.move.x > 0)
            {
                input.move.x = 1;
                cd.move.x = 1;
            }
            else if (input.move.x < 0)
            {
                input.move.x = -1;
                cd.move.x = -1;
            }
            
        }
        
    }

    //获取AI属性
    public AIInfo GetAI()
    {
        // This returns the base traits, not the per-attack aiInfo that the decisions use.
        return aiData;
    }


}
