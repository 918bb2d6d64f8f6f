/*
 * Runs RemoveUnitCommand on a unit whose life and position stay exactly equal across a 30-second
 * window while it has a MoveToTargetPosAI, checked by a coroutine that runs only while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckIsStack : MonoBehaviour
{
    Coroutine _cor;
    float _life;
    Vector3 _pos;
    string _aiName;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        if (_cor != null)
        {
            StopCoroutine(_cor);
        }
        // Stopping any earlier loop first keeps only one check running.
        _cor = StartCoroutine(check());
    }

    private void OnDisable()
    {
        if (_cor != null)
        {
            StopCoroutine(_cor);
        }
        _cor = null;
    }

    IEnumerator check()
    {
        while (true)
        {
            yield return 0.5f;
            _life = GetComponent<AUnit>().life;
            _pos = transform.position;
            yield return new WaitForSeconds(30); 
            // Any change in life or position, however small, skips removal for that window.
            if (GetComponent<AUnit>().life == _life && _pos == transform.position 
                                                    && GetComponent<MoveToTargetPosAI>() != null)
                new RemoveUnitCommand().excute(gameObject, true);
        }
    }


}
