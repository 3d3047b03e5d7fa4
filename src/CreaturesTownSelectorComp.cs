using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour.
/// </summary>
public class CreaturesTownSelectorComp : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
