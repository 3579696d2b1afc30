//今日のメニューの一覧
public static class MenuData
{
	/// <summary>
	/// Menu names a player can win; saves store each as "menu,&lt;index&gt;".
	/// </summary>
	public static readonly string[] MENU_NAMES = new string[]
	{
		"カレーライス",
		"オムライス",
		"ハンバーグ",
		"ナポリタン",
		"からあげ定食",
	};
}
