using UnityEngine;

public class TradeNode : MonoBehaviour
{
}
