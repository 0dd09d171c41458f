using UnityEngine;

public class SurvivalWeather : MonoBehaviour
{
}
