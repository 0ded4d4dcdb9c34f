/*
 * Manages a role's weapons: six storage slots, the weapon in each hand, and an arrow count. Start
 * collects sibling objects on the "Weapon" layer into the slots and shuffles them. FixedUpdate
 * reads the role's Y state and inputs to equip, unequip or throw weapons, then reports the
 * resulting wear state to RoleController. weaponNum is a shared cursor: GetEquipment and
 * FindWeapon set it, and WearWeapon takes the slot it points at, so a successful FindWeapon must
 * come before each WearWeapon. Picked-up arrows are counted only while a bow is stored or held.
 */
using UnityEngine;

public class Equipment : MonoBehaviour 
{
    /// <summary>
    /// Storage slots, maxWeapon long; an empty slot is null, and weapons held in a hand are not
    /// kept here.
    /// </summary>
    Transform[] weapon;
    RoleController roleController;
    Transform leftHolding, rightHolding; //当前双手对应的武器类型

    bool lastY;
    /// <summary>
    /// GetEquipment, FindWeapon, IfHaveBow and the count methods all overwrite it, so its value
    /// means nothing between calls.
    /// </summary>
    int i;//下方均复用
    int weaponNum; //可以检索到第几件是武器
    int maxWeapon = 6; //可以装备的武器数
    /// <summary>
    /// Grows by the fixed step while GetY stays true and is reset to 0 when it turns false; once
    /// past 0.5 the same inputs throw instead of equip.
    /// </summary>
    float throwTimer; //投掷的计时器

    int arrowNum; //剩余的箭支数

    bool isDead;

    void Start ()
    {
        roleController = GetComponent<RoleController>();

        // Takes a snapshot of the parent's children first, then files every one on the "Weapon"
        // layer into the first free slot; past six, GetEquipment leaves the extras untouched.
        Transform[] allChildren = new Transform[transform.parent.childCount];
        int childCount = 0;
        for (childCount = 0; childCount < transform.parent.childCount; childCount++)
            allChildren[childCount] = transform.parent.GetChild(childCount);

        weapon = new Transform[maxWeapon];
        for (int i = 0; i < childCount; i++)
        {
            if (allChildren[i].gameObject.layer == LayerMask.NameToLayer("Weapon"))
                GetEquipment(allChildren[i]);
        }

        // Swaps each slot, empty ones included, with another one chosen at random. The int
        // Random.Range excludes its maximum, so the offset is 1 to 5 and never maps back to i: for
        // i = 2 and an offset of 3, the partner is index 5.
        for (int i = 0; i < weapon.Length; i++)
        {
            Transform temp = weapon[i];
            int randomIndex = (i + Random.Range(1, weapon.Length)) % weapon.Length;
            weapon[i] = weapon[randomIndex];
            weapon[randomIndex] = temp;
        }
    }

    void FixedUpdate()
    {
        if (lastY) //lastY为true前提是已经装上了武器
        {
            // Y held for more than 0.5 s. Attack throws the left-hand weapon, or else a two-hand
            // weapon in the right hand; recover is the mirror image; defend throws both hands.
            if (throwTimer > 0.5f)
            {
                if (roleController.input.attack)
                {
                    if (leftHolding)
                        ThrowWeapon(ArmState.Lefthand);
                    else if (rightHolding && rightHolding.GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.TwoHand)
                        ThrowWeapon(ArmState.Righthand);
                }
                else if (roleController.input.recover)
                {
                    if (rightHolding)
                        ThrowWeapon(ArmState.Righthand);
                    else if (leftHolding && leftHolding.GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.TwoHand)
                        ThrowWeapon(ArmState.Lefthand);
                }
                else if (roleController.input.defend)
                {
                    ThrowWeapon(ArmState.Lefthand);
                    ThrowWeapon(ArmState.Righthand);
                }
            }
            else if(roleController.GetY() == false)//为false为恢复装备，此时不能装备武器
            {
                // Y released after a short hold, so this step toggles equipment. Attack empties a
                // full left hand. With both hands free it puts any stored weapon in the left hand.
                // Beside a one-hand weapon it adds only another one-hand weapon, and beside a
                // two-hand weapon it takes that weapon off.
                if(roleController.input.attack)
                {
                    if (leftHolding)
                        TakeOffWeapon(ArmState.Lefthand);

                    else if (!rightHolding)//这步检索是没有另外一只手带着手的那种武器
                    {
                        if (FindWeapon())
                            WearWeapon(ArmState.Lefthand);
                    }
                    else if (rightHolding.GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.OneHand)//如果右手是单手武器，检索双手武器
                    {
                        if (FindWeapon(WeaponHand.OneHand))
                            WearWeapon(ArmState.Lefthand);
                    }
                    else// 如果右手是双手武器，则脱下，同理
                        TakeOffWeapon(ArmState.Righthand);
                }
                else if(roleController.input.recover)
                {
                    // Recover follows the same rules as attack, for the right hand.
                    if (rightHolding)
                        TakeOffWeapon(ArmState.Righthand);

                    else if (!leftHolding)
                    {
                        if (FindWeapon())
                            WearWeapon(ArmState.Righthand);
                    }
                    else if (leftHolding.GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.OneHand)
                    {
                        if (FindWeapon(WeaponHand.OneHand))
                            WearWeapon(ArmState.Righthand);
                    }
                    else
                        TakeOffWeapon(ArmState.Lefthand);
                }
                else if(roleController.input.defend)
                {
                    // Defend takes off whatever is held; with both hands empty it equips a stored
                    // two-hand weapon in a hand picked by chance.
                    if (leftHolding || rightHolding)
                    {
                        TakeOffWeapon(ArmState.Lefthand);
                        TakeOffWeapon(ArmState.Righthand);
                    }
                    else if (FindWeapon(WeaponHand.TwoHand))
                    {
                        if (Random.value < 0.5f)
                            WearWeapon(ArmState.Lefthand);
                        else
                            WearWeapon(ArmState.Righthand);
                    }
                }
            }

            // Runs on every step while lastY is true, so the wear state follows each change. A
            // single weapon gives Left or Right if it is one-handed, and LeftBoth or RightBoth if
            // it is two-handed.
            if (leftHolding && rightHolding)
                roleController.SetWearState(WearState.LeftAndRight);

            else if (leftHolding == null && rightHolding == null)
                roleController.SetWearState(WearState.None);

            else
            {
                if (leftHolding)
                {
                    if (leftHolding.GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.OneHand)
                        roleController.SetWearState(WearState.Left);
                    else
                        roleController.SetWearState(WearState.LeftBoth);
                }
                else
                {
                    if (rightHolding.GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.OneHand)
                        roleController.SetWearState(WearState.Right);
                    else
                        roleController.SetWearState(WearState.RightBoth);
                }
            }
        }

        // Updated last, so the checks above see the Y value from the previous step.
        if (roleController.GetY())
        {
            lastY = true;
            throwTimer += Time.fixedDeltaTime;
        }
        else
        {
            lastY = false;
            throwTimer = 0;
        }
    }

    /// <summary>
    /// Puts the object in the first empty slot, deactivates it through SetActive(false), adds any
    /// arrows gathered on it and points weaponNum at that slot. If all six slots are full, nothing
    /// happens, not even the sound.
    /// </summary>
    public void GetEquipment(Transform theObject)
    {
        for (i = 0; i < maxWeapon; i++)
        {
            if (weapon[i] == null)//捡到的装备本质是武器
            {
                AudioManager.SoundPlay(GetWeaponType(theObject), "Back", transform, new Vector3(0, 0, 0), 0.5f, GetWeaponPitch(theObject));
                theObject.parent = transform.parent;
                weapon[i] = theObject;
                weapon[i].GetComponent<WeaponSet>().SetActive(false);
                arrowNum += weapon[i].GetComponent<WeaponSet>().TakeArrow();//获取武器周围的箭支（一般是武器崩坏时射出的箭支）
                weaponNum = i;
                break;
            }
        }
    }

    /// <summary>
    /// 拾起飞行的箭支，因为箭支不一定在地面上，因此不按照武器的方式组织。当然相关的flag可以用于武器。
    /// </summary>
    /// <param name="newObject"></param>
    public void GetArrow(Transform newObject)
    {
        if (newObject.GetComponent<ArrowSet>().IsActive())//已经被射出去了的不可拾起（同箭支武器本质的区别）
        {
            newObject.GetComponent<ArrowSet>().DestryArrow();//销毁原来的箭支
            // A bow in storage or in either hand turns the arrow into ammunition. Otherwise a new
            // Arrow prefab is spawned under "System", offset from the role by up to half a unit on
            // each axis.
            if (IfHaveBow() || (leftHolding && leftHolding.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow) || (rightHolding && rightHolding.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow))//有弓或者手拿弓武器
            {
                //没死发出音效
                if (!newObject.GetComponent<ArrowSet>().IsDead())
                    AudioManager.SoundPlay("Arrow", "Back", transform, new Vector3(0, 0, 0), 0.25f, 0.8f);
                arrowNum++;
            }
            else
            {//自己死的时候，发射的箭支会破坏（省网络连接），这样会让其他角色捡起一堆新的箭支对象
                if (!newObject.GetComponent<ArrowSet>().IsDead())
                    AudioManager.SoundPlay("Arrow", "Back", transform, new Vector3(0, 0, 0), 0.25f, 0.6f);
                GameObject arrow = Instantiate(Resources.Load("Weapon/Arrow"), transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)), Random.rotation) as GameObject;
                arrow.name = "Arrow";
                arrow.transform.parent = GameObject.Find("System").transform;
            }
        }
    }

    /// <summary>
    /// Spends one arrow; returns false and changes nothing when none are left.
    /// </summary>
    public bool UseArrow()
    {
        if (arrowNum > 0)
        {
            arrowNum--;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Searches the slots in a circle from weaponNum: with weaponNum 4 it checks 4, 5, 0, 1, 2, 3.
    /// On success weaponNum points at the found slot for WearWeapon; on failure it is left
    /// unchanged.
    /// </summary>
    bool FindWeapon()
    {
        for (i = weaponNum; i < weaponNum + maxWeapon; i++)
        {
            if (weapon[i % maxWeapon])
            {
                weaponNum = i % maxWeapon;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same circular search, limited to weapons whose hand type equals wt.
    /// </summary>
    bool FindWeapon(WeaponHand wt)
    {
        for (i = weaponNum; i < weaponNum + maxWeapon; i++)
        {
            if (weapon[i % maxWeapon] && weapon[i % maxWeapon].GetComponent<WeaponSet>().GetWeaponHand() == wt)
            {
                weaponNum = i % maxWeapon;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves weapon[weaponNum] into the chosen hand, tells RoleController and the weapon, clears
    /// the slot and advances weaponNum by one. No take sound plays once isDead is set. An arm other
    /// than Lefthand or Righthand does nothing.
    /// </summary>
    void WearWeapon(ArmState arm)
    {
        if (arm == ArmState.Lefthand)
        {
            if (isDead == false)
                AudioManager.SoundPlay(GetWeaponType(weapon[weaponNum]), "Take", transform, new Vector3(0, 0, 0), 0.5f, GetWeaponPitch(weapon[weaponNum]));
            leftHolding = weapon[weaponNum];
            roleController.WearWeapon(leftHolding.GetComponent<WeaponSet>(), arm);
            leftHolding.GetComponent<WeaponSet>().GetWore(ArmState.Lefthand);
            leftHolding.GetComponent<WeaponSet>().SetActive(true);
            weapon[weaponNum] = null;
            weaponNum = (weaponNum + 1) % maxWeapon;
        }
        else if (arm == ArmState.Righthand)
        {
            if (isDead == false)
                AudioManager.SoundPlay(GetWeaponType(weapon[weaponNum]), "Take", transform, new Vector3(0, 0, 0), 0.5f, GetWeaponPitch(weapon[weaponNum]));
            rightHolding = weapon[weaponNum];
            roleController.WearWeapon(rightHolding.GetComponent<WeaponSet>(), arm);
            rightHolding.GetComponent<WeaponSet>().GetWore(ArmState.Righthand);
            rightHolding.GetComponent<WeaponSet>().SetActive(true);
            weapon[weaponNum] = null;
            weaponNum = (weaponNum + 1) % maxWeapon;
        }
    }

    /// <summary>
    /// Sends the held weapon back to storage through GetEquipment, which points weaponNum at the
    /// slot it lands in. The increment then steps past that slot, so the next search finds this
    /// weapon last: stored in slot 2, weaponNum becomes 3. An empty hand does nothing.
    /// </summary>
    void TakeOffWeapon(ArmState arm)
    {
        if (arm == ArmState.Lefthand && leftHolding)
        {
            AudioManager.SoundPlay(GetWeaponType(leftHolding), "Back", transform, new Vector3(0, 0, 0), 0.5f, GetWeaponPitch(leftHolding));
            GetEquipment(leftHolding);
            roleController.TakeOffWeapon(arm);
            leftHolding.GetComponent<WeaponSet>().TakeOff();
            leftHolding.GetComponent<WeaponSet>().SetActive(false);
            leftHolding = null;
            weaponNum = (weaponNum + 1) % maxWeapon;
        }
        else if (arm == ArmState.Righthand && rightHolding)
        {
            AudioManager.SoundPlay(GetWeaponType(rightHolding), "Back", transform, new Vector3(0, 0, 0), 0.5f, GetWeaponPitch(rightHolding));
            GetEquipment(rightHolding);
            roleController.TakeOffWeapon(arm);
            rightHolding.GetComponent<WeaponSet>().TakeOff();
            rightHolding.GetComponent<WeaponSet>().SetActive(false);
            rightHolding = null;
            weaponNum = (weaponNum + 1) % maxWeapon;
        }
    }

    /// <summary>
    /// Sound category for AudioManager; any type other than Sword or Bow maps to "Shield".
    /// </summary>
    string GetWeaponType(Transform weapon)
    {
        if (weapon.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Sword)
            return "Sword";

        else if (weapon.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow)
            return "Bow";

        else
            return "Shield";
    }

    /// <summary>
    /// One-hand sword 1.25, two-hand sword and bow 0.8, any other type 0.6.
    /// </summary>
    float GetWeaponPitch(Transform weapon)
    {
        if (weapon.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Sword)
        {
            if (weapon.GetComponent<WeaponSet>().GetWeaponHand() == WeaponHand.OneHand)
                return 1.25f;
            else
                return 0.8f;
        }
        else if (weapon.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow)
            return 0.8f;
        else
            return 0.6f;
    }

    /// <summary>
    /// Moves the held weapon under "System", active, and tells the weapon and RoleController. When
    /// no bow is left in storage, the whole arrow count goes with the weapon through CleanArrow.
    /// Unlike TakeOffWeapon, it touches neither the slots nor weaponNum.
    /// </summary>
    void ThrowWeapon(ArmState arm)
    {
        if (arm == ArmState.Lefthand && leftHolding)
        {
            leftHolding.parent = GameObject.Find("System").transform;
            leftHolding.GetComponent<WeaponSet>().TakeOff();
            roleController.TakeOffWeapon(arm);
            leftHolding.GetComponent<WeaponSet>().SetActive(true);
            if(IfHaveBow() == false)
                CleanArrow(leftHolding.GetComponent<WeaponSet>());
            leftHolding = null;
        }
        else if (arm == ArmState.Righthand && rightHolding)
        {
            rightHolding.parent = GameObject.Find("System").transform;
            rightHolding.GetComponent<WeaponSet>().TakeOff();
            roleController.TakeOffWeapon(arm);
            rightHolding.GetComponent<WeaponSet>().SetActive(true);
            if (IfHaveBow() == false)
                  CleanArrow(rightHolding.GetComponent<WeaponSet>());
            rightHolding = null;
        }
    }

    /// <summary>
    /// 查看装备上有没有弓
    /// </summary>
    /// <returns></returns>
    bool IfHaveBow()
    {
        // Looks only at stored weapons; a bow in either hand is not seen here.
        for (i = weaponNum; i < weaponNum + maxWeapon; i++)
        {
            if (weapon[i % maxWeapon] && weapon[i % maxWeapon].GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow)
            {
                return true;
            }
        }
        return false;
    }

    void CleanArrow(WeaponSet w)
    {
        // Hands every remaining arrow to the weapon and sets the count to zero.
        w.AttachArrow(arrowNum);
        arrowNum = 0;
    }

    public void ThrowAllWeapon()
    {
        isDead = true;//自己死了变量为true，防止捡到其他人的武器时，装备的声音放出

        // Both hands are emptied first, so the left hand is free. Each stored weapon is then worn
        // in the left hand and thrown at once, so it goes through the same ThrowWeapon path, arrow
        // handling included.
        ThrowWeapon(ArmState.Lefthand);
        ThrowWeapon(ArmState.Righthand);

        for (int i = 0; i < maxWeapon; i++)
        {
            if (weapon[i])
            {
                weaponNum = i;
                WearWeapon(ArmState.Lefthand);
                ThrowWeapon(ArmState.Lefthand);
            }
        }
    }

    /// <summary>
    /// With mainHand true, Left returns the left-hand weapon and Right the right-hand one; with
    /// false the mapping is swapped. An empty hand gives null.
    /// </summary>
    public WeaponSet GetHolding(HandState hand, bool mainHand = true)
    {
        if (mainHand)//指主手（任务视角）拿着的那把武器
        {
            if (hand == HandState.Left)
            {
                if (leftHolding)
                    return leftHolding.GetComponent<WeaponSet>();
                else
                    return null;
            }
            else
            {
                if (rightHolding)
                    return rightHolding.GetComponent<WeaponSet>();
                else
                    return null;
            }
        }
        else//反之
        {
            if (hand == HandState.Right)
            {
                if (leftHolding)
                    return leftHolding.GetComponent<WeaponSet>();
                else
                    return null;
            }
            else
            {
                if (rightHolding)
                    return rightHolding.GetComponent<WeaponSet>();
                else
                    return null;
            }
        }
    }

    public int MeleeWeaponNum()
    {
        // Counts stored swords and shields, plus held swords; a shield in hand is not counted.
        int num = 0;

        for (i = weaponNum; i < weaponNum + maxWeapon; i++)
        {
            if (weapon[i % maxWeapon])
            {
                if (weapon[i % maxWeapon].GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Sword)
                    num++;
                else if (weapon[i % maxWeapon].GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Shield)
                    num++;
            }
        }

        if (leftHolding && leftHolding.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Sword)
            num++;
        if (rightHolding && rightHolding.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Sword)
            num++;

        return num;
    }

    public int LongRangeWeaponNum()
    {
        // Without arrows no bow counts; otherwise stored and held bows are added up.
        if (arrowNum == 0)
            return 0;

        int num = 0;

        for (i = weaponNum; i < weaponNum + maxWeapon; i++)
        {
            if (weapon[i % maxWeapon] && weapon[i % maxWeapon].GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow)
                num++;
        }

        if (leftHolding && leftHolding.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow)
            num++;
        if (rightHolding && rightHolding.GetComponent<WeaponSet>().GetWeaponType() == WeaponType.Bow)
            num++;

        return num;
    }

    public int ArrowNum()
    {
        return arrowNum;
    }
}
