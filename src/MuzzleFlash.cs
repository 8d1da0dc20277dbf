using System.Collections;
using UnityEngine;

/// <summary>
/// The gun's muzzle flash: shown on every shot and hidden again a moment later.
/// </summary>
public class MuzzleFlash : MonoBehaviour
{
    public GameObject flash;

    public void Activate()
    {
        flash.SetActive(true);
        StartCoroutine(hideFlash());
    }

    IEnumerator hideFlash()
    {
        yield return new WaitForSeconds(0.05f);
        flash.SetActive(false);
    }
}
