namespace DalnoRo.Framework.Mootools
{
	/// <summary>
	/// Channel types understood by CDependentChannels. The numbers are passed to the native calls
	/// as raw type codes, so they must stay equal to the native codes: 1 for UVW channels and 16 for
	/// point-normal channels.
	/// </summary>
	public enum Channel3DType
	{
		/** UVW mapping channel, native type code 1 */
		UVW_CHANNEL = 1,
		/** point-normal channel, native type code 16 */
		POINT_NORMAL_CHANNEL = 16
	}
}
