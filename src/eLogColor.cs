/*
 * Enumerates nine log colors, numbered implicitly from BLACK as zero through WHITE as eight.
 */
namespace Zensator
{

	public enum eLogColor
	{
		BLACK,
		RED,
		YELLOW,    
		BLUE,
		GRAY,
		GREEN,
		CYAN,
		CLEAR,    
		WHITE,
	}
	
}
