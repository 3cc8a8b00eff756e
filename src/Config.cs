/// <summary>
/// 設定値のシングルトンクラス
/// </summary>
public class Config
{
	private static Config mInstance;

	/// <summary>
	/// 選択肢メッセージウィンドウ及び通常メッセージウィンドウの文字送りのスピード
	/// </summary>
	public float MessageSpeed = 25f;

	/// <summary>
	/// 外部からのインスタンス作成はできない
	/// </summary>
	private Config()
	{
	}

	/// <summary>
	/// シングルトン実装用プロパティ
	/// </summary>
	public static Config Instance
	{
		// Created on first access and never replaced afterwards.
		get
		{
			if (mInstance == null)
			{
				mInstance = new Config();
			}
			return mInstance;
		}
	}
}
