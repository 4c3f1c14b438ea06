/*
 * Enums of the escape game. BtnName follows the order of BtnManager.btn (Room uses btn[2] and
 * btn[3] for the close buttons). RoomName's member names are the location labels shown on screen,
 * in room-number order (the Room object's children); the labels are plain names for the rooms
 * the stages point at (kitchen, hall door, sofa, bed, wash stand, toilet, bath).
 */
namespace EscapeGameData
{
	public enum SoundSwitch
	{
		ON, OFF
	}

	public enum BtnName
	{
		btnLeft, btnRight, btnUpClose, btnItemClose
	}

	public enum RoomName
	{
		リビング, キッチン, 玄関, 廊下, 寝室, 洗面所, トイレ, 浴室
	}

	public enum ClearPhaseType
	{
		popUp, fade
	}
}
