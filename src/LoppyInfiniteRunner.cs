/*
 * After one second, loads the "Chibi character" prefab from Resources, spawns it at spawn under
 * this object, and then eases it toward pos1 every frame.
 */
using UnityEngine;
using System.Collections;

public class LoppyInfiniteRunner : MonoBehaviour
{

    public Transform spawn;
    public Transform pos1;
    public Transform pos2;
    public Transform pos3;
    public Transform pos4;
    GameObject c1;
    GameObject c2;
    GameObject c3;
    GameObject c4;


    void Awake()
    {
        StartCoroutine(Cloner());
    }

    void Update()
    {
        // Stays null for the first second. A t of 0.01 covers 1% of the remaining distance each
        // frame, so motion slows near pos1 and depends on frame rate.
        if (c1 != null)
            c1.transform.position = Vector3.Lerp(c1.transform.position, pos1.position, 1f/100.0f);
    }

    IEnumerator Cloner()
    {
        yield return new WaitForSeconds(1);
        GameObject character = Instantiate(Resources.Load<GameObject>("Chibi character"));
        character.transform.parent = transform;
        character.transform.position = spawn.position;
        c1 = character;
    }

}
