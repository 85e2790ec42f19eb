/*
 * Runs a nitro boost meter from 0 to 1. Update refills it while idle and drains it while boosting,
 * and mirrors it to the UI fill. A boost starts on releasing N or on startNos, and the nosFunc
 * coroutine pushes the car forward every 0.1 s until Update ends the boost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarExtras : MonoBehaviour
{
    public GameObject nos;
    private bool isNosStarted;
    public Image nosSprite;
    private float nosAmount;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void startNos() {
        // This is the same guard Update uses for the N key; isNosStarted keeps a second coroutine
        // chain from stacking impulses.
        if (!isNosStarted && nosAmount > 0.05f) 
        {
            nos.SetActive(true);
            isNosStarted = true;
            StartCoroutine(nosFunc());
        }
    
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.N) && !isNosStarted && nosAmount > 0.05f)
        {
            nos.SetActive(true);
            isNosStarted = true;
            StartCoroutine(nosFunc());
        }
        if (isNosStarted)
        {
            // The meter drains 0.05 per second, so a full meter gives 20 s of boost, and at 0.01
            // per second refilling from empty takes 100 s.
            nosAmount -= (0.05f * Time.deltaTime);
            if (nosAmount <= 0)
            {
                nosAmount = 0;
                isNosStarted = false;
                nos.SetActive(false);
            }
        } else
        {
            nosAmount += (Time.deltaTime * 0.01f);
            if (nosAmount > 1)
            {
                nosAmount = 1;
            }
        }
        nosSprite.fillAmount = nosAmount;
    }

    IEnumerator nosFunc()
    {
        Debug.Log("Isnosstarted"+isNosStarted.ToString());
        // Once Update clears isNosStarted, the chain of restarts stops on its next run.
        if (isNosStarted)
        {
            yield return new WaitForSeconds(0.1f);
            GetComponent<Rigidbody>().AddForce(gameObject.transform.forward * 40f, ForceMode.Impulse);
            StartCoroutine("nosFunc");
        }
    }
}
