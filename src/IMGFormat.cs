/// <summary>
/// 图片格式
/// </summary>
public enum IMGFormat
	{
		Tga = 0,
    
		Jpg = 1
	}
