/*
 * A particle spurt for one wound. SetBlood starts or strengthens the bleed. FixedUpdate then runs
 * emission from rate, which decays each step, spins the emitter with a fading random turn, and now
 * and then restarts a small flow. When woundTimer runs out, emission stops, and the object
 * destroys itself once its particles are gone. Update counts how long heavy emission has lasted
 * and plays splash sounds at a pace tied to rate. FreeBlood marks death, which stops that count
 * from rising.
 */
using UnityEngine;

public class BloodWound : MonoBehaviour {
    private float rate;
    private float woundedTimer;
    private float randomBleedValue;
    private float randomBleedGap = 5f;
    private float woundTimer;
    private float randomExtraSpeed;
    private float markedRate;
    private bool isDead;
    private Vector3 randomRot;
    private float landTimer;
    private float landTime = 0.5f;
    private float sendGap;
    private float sendTimer;
    private float bloodVolume;
    void Awake()
    {
        particleSystem.startColor = ColorManager.mainColour;
    }
	// Update is called once per frame
	void Update () {
        // An emission rate of 75 gives 0.5. Anything at or above 150 gives 1, and anything below
        // 37.5 is held at 0.25.
        bloodVolume = Mathf.Clamp(particleSystem.emissionRate / 150f, 0.25f, 1f);
        if (!isDead)
        {
			if (particleSystem.emissionRate > 1f) {
				landTimer +=Time.deltaTime;
				landTimer=Mathf.Min(landTimer,1.5f);
			}else{
				landTimer=0;
			}
		}
		else if(landTimer>landTime){
				landTimer-=Time.deltaTime;
		}
		if (landTimer > landTime) {
			// A higher rate gives shorter gaps. For example, rate 400 gives 0.025 s and rate 20
			// gives 0.5 s. With rate 0 the gap is infinite, so no sound plays.
			sendGap = 10f / rate;
			sendTimer+=Time.deltaTime;
			if(sendTimer>sendGap){
				SoundPlay();
				sendTimer-=sendGap;
			}
		}
	}
    void FixedUpdate()
    {
        if (woundTimer > 0f)
        {
            transform.Rotate(randomRot * Time.fixedDeltaTime);
            randomRot = Vector3.Lerp(randomRot, Vector3.zero, 2.5f * Time.fixedDeltaTime);
            woundTimer -= Time.fixedDeltaTime;
            particleSystem.emissionRate = rate;
            particleSystem.playbackSpeed = Time.timeScale;
            rate *= (1f - 1f*Time.fixedDeltaTime);
            // Size is largest, at 0.5, when rate is half of markedRate. It is 0.1 at full rate or
            // at zero.
            particleSystem.startSize = 0.5f - 0.8f * Mathf.Abs(rate / markedRate - 0.5f);
            // This uses integer division. For example, a system half full gives 20 - 5 = 15 s, so
            // lifetime steps from 20 down to 10.
            particleSystem.startLifetime = 20-10 * particleSystem.particleCount / particleSystem.maxParticles;
            woundedTimer += Time.fixedDeltaTime;
            // On the first pass randomBleedValue is 0, so rate drops to 0 and the first values are
            // drawn. Later passes jump rate up to the drawn value once the decay has fallen below
            // it.
            if (woundedTimer > randomBleedGap)
            {
                if (rate < randomBleedValue || randomBleedValue == 0f)
                {
                    woundedTimer = 0;
                    rate = randomBleedValue;
                    particleSystem.startSpeed = 0.2f;
                    // These are the int overloads, so the gap is 2 to 9 whole seconds and the
                    // value is 10 to 49.
                    randomBleedGap = Random.Range(2, 10);
                    randomBleedValue = Random.Range(10, 50);
                }
            }
        }
        else
        {
            particleSystem.enableEmission = false;
            if (particleSystem.particleCount <= 1)
            {
                Destroy(gameObject);
            }
        }
    }
    public void SetBlood(float blood)
    {
        // With blood 0.4, the bleed lasts at least 48 s and rate is at least 320. markedRate is
        // reset so the size curve starts again.
        woundTimer = Mathf.Max(woundTimer, Mathf.Min(1f,blood) * 120);
        particleSystem.startSpeed = 5f * Mathf.Pow(blood, 0.5f);
        rate = Mathf.Max(rate, blood * 800f);
        markedRate = rate;
        particleSystem.time = 0f;
        randomRot = 180f * new Vector3(Random.value, Random.value, Random.value);
    }
    public void FreeBlood()
    {
        isDead = true;
        SetBlood(.4f);
        // Overrides the 48 s that SetBlood(.4f) gives, leaving a short 5 s final spurt.
        woundTimer = 5f;
    }
    public void SoundPlay()
    {
		AudioManager.SoundPlay(GetLandType(), "Blood", transform, new Vector3(0f, -1f, 0f), 0.6f * bloodVolume,1f);
    }
    private string GetLandType()
    {
        return "Grass";
    }
}
