/*
 * Holds one entry of the room list reply; JSonManager.ParseRoomList fills every field except
 * isEnable, which that parse does not set.
 */
using System;

public class RoomListData
{
	public string roomId; //房间编号
	public string roomName; //房间名称
	public int roomType; //空间类型 1：住宅空间 2：创造空间
	public int roomDesign; //创造空间装修类型 1：空房 2：毛坯
	public int furniture; //家具
	public int roomStyle; //装修风格 1：现代 2：经典 3：田园 4：混搭
	public int roomSpace; //空间种类
	public float roomArea; //房间面积（单位平方米）
	public string province; //房间所在省
	public string city; //房间所在市
	public string area; //房间所在区域
	public string address; //房间地址
	public String imageUrl; //房间图片URL
	public String xmlUrl; //房间数据XML包URL
	
	public bool isEnable;
}
