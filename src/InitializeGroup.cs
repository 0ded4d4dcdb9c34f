/*
 * Randomizes one tree cluster from six tree slots and two shoot slots. Start picks how many of
 * each to keep, destroys the rest and shuffles the survivors into a ring order. It then gives each
 * survivor a jittered position, scale and tilt around the ring and activates it, adds TreeGroupSet
 * and removes itself.
 */
using UnityEngine;

public class InitializeGroup : MonoBehaviour
{
    public Transform[] tree;
    public Transform[] shoot;

    void Start()
    {
        float sample = Random.value;
        int treeTotal = 0;
        // Trees kept: 3 at 35%, 4 at 40%, 2 and 5 at 10% each, 6 at 5%.
        if (sample < 0.35f)
        {
            treeTotal = 3;
        }
        else if (sample < 0.75f)
        {
            treeTotal = 4;
        }
        else if (sample < 0.85f)
        {
            treeTotal = 2;
        }
        else if (sample < 0.95f)
        {
            treeTotal = 5;
        }
        else
        {
            treeTotal = 6;
        }

        int shootTotal = 1;
        sample = Random.value;
        // Shoots kept: 2 at 30%, none at 10%, otherwise 1.
        if (sample < 0.3f)
        {
            shootTotal = 2;
        }
        else if (sample < 0.4f)
        {
            shootTotal = 0;
        }

        int i = 0;
        int j = 0;

        // The arrays must hold exactly six and two entries, all set. The probe steps from a random
        // slot to the next still-filled one, so exactly 6 - treeTotal different trees are removed.
        for (i = 0; i < 6 - treeTotal; i++)
        {
            j = Random.Range(0, 6);
            while (tree[j] == null)
            {
                j = (++j) % 6;
            }
            Destroy(tree[j].gameObject);
            tree[j] = null;
        }

        for (i = 0; i < 2 - shootTotal; i++)
        {
            Destroy(shoot[i].gameObject);
            shoot[i] = null;
        }

        // Survivors are placed into random free slots of this array, which gives a random ring
        // order.
        Transform[] selectTransform = new Transform[treeTotal + shootTotal];
        for (i = 0; i < 6; i++)
        {
            if (tree[i] != null)
            {
                j = Random.Range(0, treeTotal + shootTotal);
                while (selectTransform[j] != null)
                {
                    j = (++j) % (treeTotal + shootTotal);
                }
                selectTransform[j] = tree[i];
            }
        }

        for (i = 0; i < 2; i++)
        {
            if (shoot[i] != null)
            {
                j = Random.Range(0, treeTotal + shootTotal);
                while (selectTransform[j] != null)
                {
                    j = (++j) % (treeTotal + shootTotal);
                }
                selectTransform[j] = shoot[i];
            }
        }

        float angle = 0;
        float distance = 0;
        for (i = 0; i < treeTotal + shootTotal; i++)
        {
            // Each item gets a 1/n sector of the circle, jittered by up to a whole sector either
            // way: with 4 items, item 1 falls between 0 and 180 degrees.
            angle = (i + Random.Range(-1f, 1f)) * Mathf.PI * 2 / (treeTotal + shootTotal);
            // The 0.25 power favours the rim: 0.5 becomes about 0.84. The original local y is
            // scaled by this value too.
            distance = Mathf.Pow(Random.value, 0.25f);
            selectTransform[i].localScale = Vector3.Scale(selectTransform[i].localScale, new Vector3(Random.Range(0.85f, 1.1f), Random.Range(0.8f, 1.25f), Random.Range(0.6f, 1.05f)));
            selectTransform[i].localPosition = distance * new Vector3(Mathf.Sin(angle), selectTransform[i].localPosition.y, Mathf.Cos(angle));
            selectTransform[i].localEulerAngles = new Vector3(Random.Range(-5f, 5f), angle * Mathf.Rad2Deg + Random.Range(-25f, 25f), Random.Range(-5f, 5f));
            selectTransform[i].gameObject.SetActive(true);
        }

        gameObject.AddComponent<TreeGroupSet>();

        Destroy(this);
    }


}
