using System.IO;
using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
  public static class GameVariables
  {
    public static string SAVE_PATH { get { return Path.Combine(Application.persistentDataPath, "save.dat"); } }
    public static string SAVE_BACKUP_PATH { get { return Path.Combine(Application.persistentDataPath, "save_backup.dat"); } }
    /// <summary>
    /// The old single-slot cloud backup, moved to CLOUD_SAVE_BACKUP_PREFIX_PATH + GUID when found.
    /// </summary>
    public static string CLOUD_SAVE_BACKUP_PATH { get { return Path.Combine(Application.persistentDataPath, "cloud_backup.dat"); } }
    public static string CLOUD_SAVE_BACKUP_PREFIX_PATH { get { return Path.Combine(Application.persistentDataPath, "cloud_backup_"); } }

    /// <summary>
    /// The rotation of a die's model that shows each face (index (int)DiceValue); opposite faces add
    /// up to seven.
    /// </summary>
    public static readonly Quaternion[] ValueRotations = new Quaternion[]
    {
      Quaternion.Euler(0f, 0f, 0f),
      Quaternion.Euler(90f, 0f, 0f),
      Quaternion.Euler(0f, 90f, 0f),
      Quaternion.Euler(0f, -90f, 0f),
      Quaternion.Euler(-90f, 0f, 0f),
      Quaternion.Euler(180f, 0f, 0f)
    };
  }
}
