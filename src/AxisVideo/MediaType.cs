namespace AxisVideo
{
	/// <summary>
	/// Stream types of an Axis camera. The names are written in lower case into the menu text and
	/// the settings file, and read back by AxisMediaType.stringToMediaType.
	/// </summary>
	public enum MediaType
	{
		mjpeg,
		mpeg4,
		h264,
		unknown
	}
}
