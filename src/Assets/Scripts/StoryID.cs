/// <summary>
/// ストーリーID
/// StoryMastのstoryIDとStoryManagerのm_StoryInfoBufの添字
/// </summary>
public enum StoryID
{
	NONE = -1,
	STORY_001,
	STORY_002,
	STORY_003,

	NUM,
}
