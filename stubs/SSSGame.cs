// Stand-in for the game's cart and sled structure, found above a vehicle's containers.
using UnityEngine;

namespace SSSGame;

public class CartStructure : MonoBehaviour
{
}
