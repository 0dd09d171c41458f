// Stand-in for SuperTilemapEditor's Tilemap: an empty component, as nothing draws tiles here.
namespace CreativeSpore.SuperTilemapEditor
{
	public class Tilemap : UnityEngine.MonoBehaviour { }
}
