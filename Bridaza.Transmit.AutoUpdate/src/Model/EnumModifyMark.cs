/*
 * Two marks, ADD and MODIFY, with default numeric values 0 and 1.
 */
namespace Bridaza.Transmit.AutoUpdate.Model
{
	public enum EnumModifyMark
	{
		ADD,
		MODIFY
	}
}
