/*
 * Drives a separate head object. It copies the HeadFlesh transform every frame until Fall, then
 * has 5 seconds as a physics body before its audio, rigidbody, collider and this script are
 * destroyed. It also plays the role's voice: Howl and Attack pass a chance check, and a new sound
 * cuts in only by priority.
 */
using UnityEngine;

public class Head : MonoBehaviour 
{
    Transform head;
    float dieTimer;//角色死后15秒头才会掉落
    float pitch;
    int lastPriority;
    float voiceChance;

    public void SetHeadAndElse(int camp)
    {
        // head is assigned only here, so this must run before Update follows it.
        head = transform.parent.parent.FindChild("Role").FindChild("Head").FindChild("HeadFlesh");

        Transform hat = transform.FindChild("Hat");
        hat.GetComponent<MeshFilter>().mesh = RoleManager.hat[camp];
        hat.renderer.material.color = ColorManager.mainColour;
        // Three hat textures per camp: camp 1 picks index 3, 4 or 5.
        hat.renderer.material.mainTexture = TextureManager.GetRoleTexture("Hat", 3 * camp + Random.Range(0, 3));
        hat.GetComponent<MeshCollider>().sharedMesh = RoleManager.hat[camp];
        hat.GetComponent<MeshCollider>().convex = true;

        renderer.material.color = ColorManager.mainColour;
    }

    void Start()
    {
        pitch = transform.parent.parent.FindChild("Role").parent.GetComponent<RoleFeature>().GetTone();//头部与人物设定的音质绑定，这样整个人物的音调较为和谐
    }

    void Update()
    {
        if (dieTimer > 0)//头部掉落后5秒内呈布娃娃
        {
            dieTimer -= Time.deltaTime;
            if (dieTimer <= 0)
            {
                Destroy(audio);
                Destroy(rigidbody);
                Destroy(collider);
                Destroy(this);
            }
        }
        else
        {
            transform.position = head.position;
            transform.eulerAngles = head.eulerAngles;
        }
    }

    public void Fall()//角色死亡15秒之后头部掉落
    {
        dieTimer = 5;
        rigidbody.WakeUp();
    }

    public void SetVoiceChance(float vc)//用于铁匠用武器打铁时的发出声响。有了该变量就告知头部得本机器发出声响，其他客户端得到转发的消息之后发出声响可以限制其中一个人发声。
    {
        voiceChance = vc;
    }

    public void VoicePlay(string soundAct, float volume = 1)
    {
        bool b = true;
        if (soundAct == "Howl" || soundAct == "Attack")
            b = (voiceChance * Time.fixedDeltaTime) > Random.value;
        if (b && CanPlay(soundAct))
        {
            audio.clip = AudioManager.GetSound("Voice", soundAct);
            audio.volume = AudioManager.mainVolume * volume;
            audio.pitch = pitch + Random.Range(-0.1f, 0.1f);
            audio.Play();
        }
    }

    bool CanPlay(string soundAct)
    {
        if (!audio.isPlaying)
        {
            lastPriority = GetPriority(soundAct);
            return true;
        }
        // While a sound plays, a lower priority number interrupts and an equal one does not;
        // SufferOut, at 0, beats every other sound. After an unlisted sound (priority 4), anything
        // may play.
        if (lastPriority == 4 || GetPriority(soundAct) < lastPriority)
        {
            lastPriority = GetPriority(soundAct);
            return true;
        }
        else
            return false;
    }

    int GetPriority(string soundAct)
    {
        if (soundAct == "Howl")
            return 3;
        if (soundAct == "Attack")
            return 2;
        if (soundAct == "SufferIn")
            return 1;
        if (soundAct == "SufferOut")
            return 0;
        return 4;
    }
}
