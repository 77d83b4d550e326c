/// <summary>
/// Three modes with fixed integer values 0, 1 and 2.
/// </summary>
public enum AIBucketTp      { All = 0, MostPriority = 1, Random = 2, }
