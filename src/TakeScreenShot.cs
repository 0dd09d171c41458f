using UnityEngine;

public class TakeScreenShot : MonoBehaviour
{
}
