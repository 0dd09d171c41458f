using UnityEngine;

public class AdPromoController : MonoBehaviour
{
}
