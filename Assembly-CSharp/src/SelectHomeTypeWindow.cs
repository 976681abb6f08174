/*
 * At Start, fills three drop lists from the Database category arrays. The selection handlers store
 * 1-based indexes, so index 0 becomes 1 and 0 means nothing has been chosen. OnTSSDrop hides all
 * six option containers and then shows only the one passed in, so at most one stays open.
 */
using UnityEngine;


public class SelectHomeTypeWindow : MonoBehaviour
{

	public DorpListController roomType;
	public DorpListController roomStyle;
	public DorpListController roomSpace;

	public GameObject roomType_Container;
	public GameObject roomStyle_Container;
	public GameObject roomSpace_Container;

	public GameObject container_Province;
	public GameObject container_City;
	public GameObject container_Area;

	public int curRoomType = 0;
	public int curRoomStyle = 0;
	public int curRoomSpace = 0;
	
	void Start()
	{
		ListDataCollection source = new ListDataCollection(Database.roomTypeArray);
		source.ReBuildIndex();
		roomType.CreateList(source);

		ListDataCollection source__ = new ListDataCollection(Database.roomStyleArray);
		source__.ReBuildIndex();
		roomStyle.CreateList(source__);

		ListDataCollection source_ = new ListDataCollection(Database.roomSpaceArray);
		source_.ReBuildIndex();
		roomSpace.CreateList(source_);
	}

	void Update()
	{
		
	}

	void OnGUI()
	{
		
	}


	void OnSelectRoomType(object obj)
	{
		ListData data = obj as ListData;
		if(data!=null)
		{
			curRoomType = data.index+1;
		}
	}

	void OnSelectRoomStyle(object obj)
	{
		ListData data = obj as ListData;
		if(data!=null)
		{
			curRoomStyle = data.index+1;
		}
	}

	void OnSelectRoomSpace(object obj)
	{
		ListData data = obj as ListData;
		if(data!=null)
		{
			curRoomSpace = data.index+1;
		}
	}
	
	public void OnTSSDrop(object obj)
	{
		GameObject go = obj as GameObject;
		
		roomType_Container.SetActive(false);
		roomStyle_Container.SetActive(false);
		roomSpace_Container.SetActive(false);
		container_Province.SetActive(false);
		container_City.SetActive(false);
		container_Area.SetActive(false);

		if(go != null)
		{
			go.SetActive(true);
		}
	}
}
