/*
 * XML persistence for settings objects through XmlSerializer, plus the party settings type it
 * serves. Save writes an instance to a file, replacing any existing file. Load reads a file back
 * into a new object of the given type, returning null when the file is missing or the XML cannot
 * be deserialized. EvPartySettings keeps everything in public fields with defaults: cameras for
 * each game phase, player placements, emitter lists and lighting. The serializer writes and reads
 * these fields, and an element absent from the file keeps its default.
 */
using System.IO;
using System.Xml.Serialization;

namespace Evolution.EvSettings
{
    public abstract class EvSettings
    {
        /// <summary>
        /// Serializes this instance as a_class_type, which is meant to be the concrete type, for
        /// example typeof(EvPartySettings). Any exception is caught and dropped, so callers cannot
        /// tell whether the file was written.
        /// </summary>
        public void Save(string a_filename, System.Type a_class_type)
        {
            // Catch all exceptions, which would indicate we don't have permission to create
            // directories and write files (ie. Xbox 360 without storage device)
            try
            {
                // File.Create truncates an existing file before Serialize runs, so an error
                // partway through leaves the old contents gone.
                using (Stream SettingsStream = File.Create(a_filename))
                {
                    XmlSerializer Writer = new XmlSerializer(a_class_type);
                    Writer.Serialize(SettingsStream, this);
                    SettingsStream.Close();
                }
            }
            catch (System.Exception e)
            {
                string exception = e.Message;
            }
        }

        /// <summary>
        /// Returns the deserialized object, which the caller must cast to a_class_type, or null
        /// when the file does not exist or deserialization fails.
        /// </summary>
        public static object Load(string filename, System.Type a_class_type)
        {
            if (File.Exists(filename))
            {
                // Catch all exceptions, which would indicate we don't have permission to create
                // directories and write files (ie. Xbox 360 without storage device)
                // Don't worry about explicitly throwing exceptions for this sample
                try
                {
                    // Only InvalidOperationException is caught, which is what XmlSerializer throws
                    // for malformed or mismatched XML; I/O errors such as a locked file are not
                    // caught and reach the caller.
                    using (Stream SettingsStream = File.OpenRead(filename))
                    {
                        XmlSerializer Reader = new XmlSerializer(a_class_type);
                        object settings = Reader.Deserialize(SettingsStream);
                        SettingsStream.Close();
                        return settings;
                    }
                }
                catch (System.InvalidOperationException e)
                {
                    string exception = e.Message;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// PartySettings class for storing settings.
    /// </summary>
    public class EvPartySettings : EvSettings
    {
        /// <summary>
        /// Pitch and yaw fields without an initializer, such as StartGameCameraPitch, default to 0.
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 StartGameCameraPosition = new Microsoft.Xna.Framework.Vector3(0.0f, 211.0f, -232.0f);
        public float StartGameCameraYaw = 180.0f;
        public float StartGameCameraPitch;

        // AIM
        public Microsoft.Xna.Framework.Vector3 AimGameCameraPosition = new Microsoft.Xna.Framework.Vector3(0.0f, 279.966f, -1000.0f);
        public float AimGameCameraPitch = -15.796618f;
        public float AimGameCameraYaw = 180.61f;

        // PLAYER REACT
        public Microsoft.Xna.Framework.Vector3 PlayerReactCameraPosition= new Microsoft.Xna.Framework.Vector3(0.0f, 150.0f, 900.0f);
        public float PlayerCameraPitch = -10.0f; //AIM & PLAYER_REACT
        public float PlayerReactCameraYaw;

        // LOCK JACK
        public float LockJackCameraDistanceToTarget = 300.0f;
        public float LockJackCameraPitch = -30.0f;
        public float LockJackCameraYaw;
        public float LockJackCameraMinDistanceToTarget = 100.0f;
        public float LockJackCameraMaxDistanceToTarget = 700.0f;
        public float LockJackCameraMinPitch = -40.0f;
        public float LockJackCameraMaxPitch = -20.0f;

        // END OF MENE
        public Microsoft.Xna.Framework.Vector3 EndOfMeneCameraPosition = new Microsoft.Xna.Framework.Vector3(0.0f, 211.0f, -232.0f);
        public float EndOfMeneCameraPitch;
        public float EndOfMeneCameraYaw = 180.0f;

        // END OF GAME
        public Microsoft.Xna.Framework.Vector3 EndOfGameCameraPosition = new Microsoft.Xna.Framework.Vector3(0.0f, 211.0f, -232.0f);
        public float EndOfGameCameraPitch;
        public float EndOfGameCameraYaw = 180.0f;

        // WAIT FOR PLAYER
        public Microsoft.Xna.Framework.Vector3 WaitForPlayerCameraPosition = new Microsoft.Xna.Framework.Vector3(0.0f, 211.0f, -232.0f);
        public float WaitForPlayerCameraPitch;
        public float WaitForPlayerCameraYaw = 180.0f;

        // WATCH
        public Microsoft.Xna.Framework.Vector3[] WatchCameraPositionsArray = new Microsoft.Xna.Framework.Vector3[16];

        /// <summary>
        /// Placement of one player: a world position plus a rotation about Y. XmlSerializer needs
        /// the parameterless constructor to create instances when reading.
        /// </summary>
        public class PlayerPosition
        {
            public Microsoft.Xna.Framework.Vector3 Position;
            public float RotationY;

            public PlayerPosition() 
            {
                Position = Microsoft.Xna.Framework.Vector3.Zero;
                RotationY = 0.0f;
            }

            public PlayerPosition(Microsoft.Xna.Framework.Vector3 a_position, float a_rotation) 
            { 
                Position = a_position;
                RotationY = a_rotation;
            }
        }

        /// <summary>
        /// Each phase has six slots, numbered 0 to 5. The start, end-of-mene and end-of-game sets
        /// use the same row at z = 300, with x running from -300 to 300. The in-game set is spread
        /// around the field instead.
        /// </summary>
        public PlayerPosition StartGamePlayerPosition0 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-300.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition StartGamePlayerPosition1 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-200.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition StartGamePlayerPosition2 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-100.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition StartGamePlayerPosition3 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(100.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition StartGamePlayerPosition4 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(200.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition StartGamePlayerPosition5 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(300.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition InGamePlayerPosition0 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(0.0f, 0.0f, -800.0f), 0.0f);
        public PlayerPosition InGamePlayerPosition1 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(400f, 0f, 850f), 195f);
        public PlayerPosition InGamePlayerPosition2 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(200f, 0f, 1000f), 185f);
        public PlayerPosition InGamePlayerPosition3 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-400f, 0f, 850f), 165f);
        public PlayerPosition InGamePlayerPosition4 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-300f, 0f, 950f), 170f);
        public PlayerPosition InGamePlayerPosition5 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-200f, 0f, 1000f), 175f);
        public PlayerPosition EndOfMenePlayerPosition0 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-300.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfMenePlayerPosition1 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-200.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfMenePlayerPosition2 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-100.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfMenePlayerPosition3 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(100.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfMenePlayerPosition4 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(200.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfMenePlayerPosition5 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(300.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfGamePlayerPosition0 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-300.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfGamePlayerPosition1 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-200.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfGamePlayerPosition2 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(-100.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfGamePlayerPosition3 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(100.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfGamePlayerPosition4 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(200.0f, 0.0f, 300.0f), 180.0f);
        public PlayerPosition EndOfGamePlayerPosition5 = new PlayerPosition(new Microsoft.Xna.Framework.Vector3(300.0f, 0.0f, 300.0f), 180.0f);

        /// <summary>
        /// One emitter entry: a world position plus the names of a particle system and a sound; the
        /// position defaults to zero and both names default to null.
        /// </summary>
        public class SonorousEmitterSettings
        {
            public Microsoft.Xna.Framework.Vector3 EMITTER_POSITION = Microsoft.Xna.Framework.Vector3.Zero;
            public string EMITTER_SYSTEM_NAME;
            public string EMITTER_SOUND_NAME;
        }

        /// <summary>
        /// Neither emitter array has a default, so both stay null unless a loaded file supplies
        /// them, and readers must allow for null.
        /// </summary>
        public SonorousEmitterSettings[] SONOROUS_EMITTERS;

        public SonorousEmitterSettings[] FIREWORKS_EMITTERS;
        /// <summary>
        /// Lighting defaults stored as plain vectors; this class applies no range checks to any
        /// component.
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 LigthDirection = new Microsoft.Xna.Framework.Vector3(0.8f, -0.5f, 0.25f);
        public Microsoft.Xna.Framework.Vector3 LightColorDiffuse = new Microsoft.Xna.Framework.Vector3(0.9f, -0.75f, 0.55f);
        public Microsoft.Xna.Framework.Vector3 HemiDirection = new Microsoft.Xna.Framework.Vector3(0.0f, -1.0f, 0.0f);
        public Microsoft.Xna.Framework.Vector4 SkyColor = new Microsoft.Xna.Framework.Vector4(0.6f, -0.55f, 0.6f, 1.0f);
        public Microsoft.Xna.Framework.Vector4 GroundColor = new Microsoft.Xna.Framework.Vector4(0.1f, 0.25f, 0.15f, 1.0f);
        public Microsoft.Xna.Framework.Vector3 FillLightColor = new Microsoft.Xna.Framework.Vector3(0.4f, 0.3f, 0.1f);
        public Microsoft.Xna.Framework.Vector3 BackLightColor = new Microsoft.Xna.Framework.Vector3(0.3f, 0.4f, 0.5f);

        /// <summary>
        /// Iteration i writes slots i, 4 + i, 8 + i and 12 + i, so i = 0 sets slots 0, 4, 8 and 12.
        /// After four passes all 16 slots hold one of four camera positions.
        /// </summary>
        public EvPartySettings()
        {
            for (int i = 0; i < 4; i++)
            {
                // Writing 4 * 4 = 16 slots matches the array length exactly; a shorter array would
                // throw IndexOutOfRangeException here.
                WatchCameraPositionsArray[i] = new Microsoft.Xna.Framework.Vector3(250.0f, 250.0f, 1000.0f);
                WatchCameraPositionsArray[4 + i] = new Microsoft.Xna.Framework.Vector3(-250.0f, 250.0f, 1000.0f);
                WatchCameraPositionsArray[8 + i] = new Microsoft.Xna.Framework.Vector3(-200.0f, 200.0f, -1150.0f);
                WatchCameraPositionsArray[12 + i] = new Microsoft.Xna.Framework.Vector3(350.0f, 350.0f, -1250.0f);
            }
        }
    }
}
