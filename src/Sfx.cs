public enum Sfx
{
	none,
	loot,
	bossEnd,
	combineSuccess,
	combineSlot,
	spinner,
	spinDone
}
