namespace ni.utils.str
{
	/// <summary>Gives a text when asked.</summary>
	public delegate Str StrProvider();
}
