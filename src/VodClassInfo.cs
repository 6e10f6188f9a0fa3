/*
 * Holds one video category with its id, name, file count and sorted, string-keyed items.
 */
using System.Collections;
using System.Collections.Generic;

public class VodClassInfo
{
	public int classId;
	public string className;
	public int fileNum;

	public SortedList<string, VodItemInfo> vodItemList;
	
	public override string ToString()
	{
		return "ClassInfo: classId=" + classId + " className=" + className + " fileNum=" + fileNum;
	}
}
