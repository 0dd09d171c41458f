using UnityEngine;

public class TutorialController : MonoBehaviour
{
}
