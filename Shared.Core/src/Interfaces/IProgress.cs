namespace Shared.Core
{
	/// <summary>
	/// A progress display with a range and a current value.
	/// </summary>
	public interface IProgress
	{
		int Minimum { get; }
		int Maximum { get; }
		int ProgressValue { get; set; }
		void SetProgress(int value);
	}
}
