namespace ni.utils.material
{
	public static class MaterialUtils
	{
		/// <summary>The shader that tints by hue, saturation, brightness and alpha.</summary>
		public const string shaderHSBA = "HSBA";
	}
}
