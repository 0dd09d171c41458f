public enum Sfx
{
	loot,
	bossEnd,
	combineSuccess,
	combineSlot,
	spinner,
	spinDone
}
