/*
 * Dresses a fighter by team, tinting and texturing the body cloth and shoulder piece. After Die,
 * it waits two seconds, turns off cloth simulation, then removes itself and the SelfHalfTrans
 * component.
 */
using UnityEngine;

public class BodyCloth : MonoBehaviour {
    private float dieTimer;
    private InteractiveCloth cloth;
    public Transform shoulder;
    public void SetBodyCloth(int meshNum,int camp)
    {
        // Each camp owns four texture variants. For example, camp 2 picks 8 to 11.
        int tValue = 4 * camp + Random.Range(0, 4);
        if (camp == 1) { Destroy(shoulder.gameObject); } else{
            shoulder.renderer.material.color = ColorManager.mainColour;
            shoulder.renderer.material.mainTexture = TextureManager.GetRoleTexture("Shoulder", tValue);
        }
        InitialiseCloth(meshNum, tValue);
    }
    private void InitialiseCloth(int meshNum, int tValue)
    {
        cloth = GetComponent<InteractiveCloth>();
        // The index is offset by 4, so meshNum 4 selects the first entry.
        cloth.mesh = RoleManager.cloth[meshNum - 4];
        renderer.material.color = ColorManager.mainColour;
        renderer.material.mainTexture = TextureManager.GetRoleTexture("Cloth", tValue);
    }
    void Update()
    {
        if (dieTimer > 0f)
        {
            dieTimer -= Time.deltaTime;
            if (dieTimer <= 0f)
            {
                // Setting -1 keeps the countdown from running again.
                dieTimer = -1;
                cloth.enabled = false;
                Destroy(this);
                Destroy(GetComponent<SelfHalfTrans>());
            }
        }
    }
    public void Die()
    {
        dieTimer = 2;
    }
}
