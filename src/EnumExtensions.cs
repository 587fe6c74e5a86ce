using UnityEngine;

public static class EnumExtensions
{

    public static int GetFlagsCount(this GSBonusPositions e)
    {
        int v = (int)e;     // get enum value
        int count = 0;
        while(v!=0)      // until all bits zero
        {
            // Clears the lowest set bit, so the loop runs once for each set flag; e.g. 0b1011
            // gives 3.
            v &= v-1;   // remove the least significant bit
            count++;    // count 
        }                
        return count;
    }
	
	 public static bool IsSet(this GSBonusPositions e, GSBonusPositions flag)
    {
		// True only when every bit of flag is set; a None flag is always true.
		return (e & flag) == flag; 
	}
}
