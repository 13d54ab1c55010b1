using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Audio;

namespace Sound
{
	/// <summary>
	/// Called with a sound's name, its alias and its voice. A play callback that returns false
	/// vetoes the sound; the return value of a stop callback is not used.
	/// </summary>
	public delegate bool SoundCallback( string name, string alias, SoundSource source );

	/// <summary>
	/// Plays sounds by name from the sound table on pooled voices: 2D, 3D and music. A voice is
	/// taken from its pool when one is free; when all are taken, the oldest voice that does not
	/// loop (or is already fading out) is cut and reused, else the request is dropped.
	/// </summary>
	public class SoundManager
	{
		// Pool indexes.
		private const int Pool2D = 0;
		private const int Pool3D = 1;
		private const int PoolMusic = 2;

		// Mixer groups, indexed by Global.SoundChannel. The stand-in mixer only records the values
		// set on it, so the config is also applied to each new voice (see Prepare).
		public AudioMixerGroup[] audioMixer;

		// Called by SoundSource.Play; false vetoes the sound.
		public SoundCallback playCallback = null;

		// Called by SoundSource when a playing sound stops or starts to fade.
		public SoundCallback stopCallback = null;

		// Blocks new sounds and music; sounds already playing go on.
		public bool dontPlayAnySound = false;

		/// <summary>
		/// The same flag as dontPlayAnySound, under the name that cutscene events use.
		/// </summary>
		public bool dontPlaySound
		{
			get { return dontPlayAnySound; }
			set { dontPlayAnySound = value; }
		}

		// True while music plays; SoundSource clears it when the music stops or fades.
		public bool isPlayingMusic = false;

		// The voice of the current music.
		public SoundSource playingMusic = null;

		// Name and alias of the current (or last) music.
		public string playingMusicName = string.Empty;
		public string playingMusicAlias = string.Empty;

		// Voices per pool, from the one taken longest ago to the newest.
		private List<SoundSource>[] pools;

		// The sound table: name to settings.
		private Dictionary<string, SoundInfo> sounds = new Dictionary<string, SoundInfo>();

		// Resources folder of the clips.
		private string clipFolder;

		// Parent of the voices and the listener.
		private GameObject root;

		// The listener that SetListener moves.
		private Transform listener;

		/// <summary>
		/// Builds the pools from the three voice views under one root object (under parent when
		/// given) and reads the sound table. keepAcrossScenes keeps the root through scene loads.
		/// </summary>
		public SoundManager( string prefab2D, string prefab3D, string prefabMusic, int pool2D, int pool3D, int poolMusic, string clipFolder, Transform parent, string soundTable, bool keepAcrossScenes )
		{
			this.clipFolder = clipFolder;

			// One mixer with a group per channel.
			AudioMixer mixer = new AudioMixer();
			mixer.name = "SoundMixer";
			string[] channels = Enum.GetNames( typeof( Global.SoundChannel ) );
			audioMixer = new AudioMixerGroup[channels.Length];
			for( int i = 0; i < channels.Length; i++ ){
				audioMixer[i] = new AudioMixerGroup();
				audioMixer[i].name = channels[i];
				audioMixer[i].audioMixer = mixer;
			}

			root = new GameObject( "SoundManager" );
			if( parent != null ){
				root.transform.SetParent( parent, false );
			}
			if( keepAcrossScenes ){
				UnityEngine.Object.DontDestroyOnLoad( root );
			}

			GameObject listenerObject = new GameObject( "AudioListener" );
			listenerObject.transform.SetParent( root.transform, false );
			listenerObject.AddComponent<AudioListener>();
			listener = listenerObject.transform;

			pools = new List<SoundSource>[3];
			pools[Pool2D] = CreatePool( prefab2D, pool2D );
			pools[Pool3D] = CreatePool( prefab3D, pool3D );
			pools[PoolMusic] = CreatePool( prefabMusic, poolMusic );

			LoadSoundTable( soundTable );
		}

		/// <summary>
		/// Plays a 2D sound.
		/// </summary>
		public void Play( string name, string alias = "" )
		{
			SoundInfo info = Lookup( name );
			if( info == null ){
				return;
			}
			SoundSource source = Prepare( name, alias, info, Pool2D, false );
			if( source != null ){
				StartVoice( source, SoundLine( name, alias ) );
			}
		}

		/// <summary>
		/// Plays a 3D sound at a point.
		/// </summary>
		public void Play( string name, string alias, Vector3 position )
		{
			Play3D( name, alias, null, position );
		}

		/// <summary>
		/// Plays a 3D sound that follows the target.
		/// </summary>
		public void Play( string name, string alias, GameObject target )
		{
			if( target != null ){
				Play3D( name, alias, target.transform, target.transform.position );
			}
			else{
				Play3D( name, alias, null, null );
			}
		}

		/// <summary>
		/// A 3D voice at the position (at the listener when none is given), following target if set.
		/// </summary>
		private void Play3D( string name, string alias, Transform target, Vector3? position )
		{
			SoundInfo info = Lookup( name );
			if( info == null ){
				return;
			}
			SoundSource source = Prepare( name, alias, info, Pool3D, true );
			if( source != null ){
				source.targetObject = target;
				if( position.HasValue ){
					source.gameObject.transform.position = position.Value;
				}
				StartVoice( source, SoundLine( name, alias ) );
			}
		}

		/// <summary>
		/// Takes a voice for the sound (2D or 3D as the table says, at the listener) and hands it
		/// out; it starts now only when autoPlay is true, else the caller calls source.Play.
		/// Blocked, unknown, dropped or vetoed: false, and source is null.
		/// </summary>
		public bool Play( string name, string alias, bool autoPlay, out SoundSource source )
		{
			source = null;
			SoundInfo info = Lookup( name );
			if( info == null ){
				return false;
			}
			SoundSource voice = Prepare( name, alias, info, info.is3D ? Pool3D : Pool2D, info.is3D );
			if( voice == null ){
				return false;
			}
			if( autoPlay ){
				if( StartVoice( voice, SoundLine( name, alias ) ) == false ){
					return false;
				}
			}
			else{
				// The caller starts it at once; the line is printed when it is handed out.
				Host.Print( SoundLine( name, alias ) );
			}
			source = voice;
			return true;
		}

		/// <summary>
		/// Plays music in place of the current music, which fades out.
		/// </summary>
		public void PlayMusic( string name, string alias = "" )
		{
			SoundInfo info = Lookup( name );
			if( info == null ){
				return;
			}
			StopMusic( true );

			SoundSource source = Prepare( name, alias, info, PoolMusic, false );
			if( source != null && StartVoice( source, "[music] " + name ) ){
				playingMusic = source;
				playingMusicName = name;
				playingMusicAlias = source.aliasName;
				isPlayingMusic = true;
			}
		}

		/// <summary>
		/// Stops every voice (music included) whose alias matches; a trailing '*' matches the
		/// aliases that start with the rest. An empty alias matches nothing.
		/// </summary>
		public void Stop( string alias, bool fadeOut )
		{
			if( string.IsNullOrEmpty( alias ) ){
				return;
			}
			bool prefix = alias.EndsWith( "*", StringComparison.Ordinal );
			string key = prefix ? alias.Substring( 0, alias.Length - 1 ) : alias;

			foreach( List<SoundSource> pool in pools ){
				foreach( SoundSource source in pool.ToArray() ){
					if( source == null || source.used == false ){
						continue;
					}
					if( prefix ? source.aliasName.StartsWith( key, StringComparison.Ordinal ) : source.aliasName == key ){
						source.Stop( fadeOut );
					}
				}
			}
		}

		/// <summary>
		/// Stops every sound but the music.
		/// </summary>
		public void StopAll( bool fadeOut = false )
		{
			StopPool( pools[Pool2D], fadeOut );
			StopPool( pools[Pool3D], fadeOut );
		}

		/// <summary>
		/// Stops the music.
		/// </summary>
		public void StopMusic( bool fadeOut = false )
		{
			StopPool( pools[PoolMusic], fadeOut );
			isPlayingMusic = false;
		}

		/// <summary>
		/// True while a voice with this sound name or alias plays or fades out.
		/// </summary>
		public bool IsPlaying( string nameOrAlias )
		{
			if( string.IsNullOrEmpty( nameOrAlias ) ){
				return false;
			}
			foreach( List<SoundSource> pool in pools ){
				foreach( SoundSource source in pool ){
					if( source != null && source.used && source.state != SoundSource.PlayState.Stopped
						&& ( source.soundName == nameOrAlias || source.aliasName == nameOrAlias ) ){
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Moves the listener.
		/// </summary>
		public void SetListener( Vector3 position, Quaternion rotation )
		{
			if( listener != null ){
				listener.position = position;
				listener.rotation = rotation;
			}
		}

		/// <summary>
		/// Cuts every voice and frees the pool.
		/// </summary>
		public void Destroy()
		{
			foreach( List<SoundSource> pool in pools ){
				foreach( SoundSource source in pool.ToArray() ){
					if( source != null ){
						source.StopImmediately();
					}
				}
				pool.Clear();
			}
			isPlayingMusic = false;
			playingMusic = null;

			if( root != null ){
				UnityEngine.Object.Destroy( root );
			}
			root = null;
			listener = null;
		}

		/// <summary>
		/// Makes count voices from the view at prefabPath, switched off until used.
		/// </summary>
		private List<SoundSource> CreatePool( string prefabPath, int count )
		{
			List<SoundSource> pool = new List<SoundSource>();
			GameObject prefab = Resources.Load<GameObject>( prefabPath );
			if( prefab == null ){
				Debug.LogWarning( "[sound] no voice view at " + prefabPath );
				return pool;
			}
			for( int i = 0; i < count; i++ ){
				GameObject voice = UnityEngine.Object.Instantiate( prefab, root.transform );
				SoundSource source = voice.GetComponent<SoundSource>();
				if( source == null ){
					continue;
				}
				source.soundManager = this;
				voice.SetActive( false );
				pool.Add( source );
			}
			return pool;
		}

		/// <summary>
		/// Reads the table: one row a line, "name,path,is3D,loop,volume,volumeRandom,pitch,
		/// pitchRandom,minDist,maxDist"; a header row (first field "name") and short lines are
		/// skipped. The Resources path drops the file extension.
		/// </summary>
		private void LoadSoundTable( string tablePath )
		{
			string path = tablePath ?? string.Empty;
			int dot = path.LastIndexOf( '.' );
			if( dot > path.LastIndexOf( '/' ) ){
				path = path.Substring( 0, dot );
			}
			TextAsset table = Resources.Load<TextAsset>( path );
			if( table == null ){
				Debug.LogWarning( "[sound] no sound table at " + path );
				return;
			}

			foreach( string line in table.text.Split( '\n' ) ){
				List<string> fields = new List<string>();
				foreach( string field in new CsvParser( line ) ){
					fields.Add( field.Trim() );
				}
				if( fields.Count < 10 || fields[0] == "name" ){
					continue;
				}

				float volume, volumeRandom, pitch, pitchRandom, minDist, maxDist;
				if( ParseFloat( fields[4], out volume ) && ParseFloat( fields[5], out volumeRandom )
					&& ParseFloat( fields[6], out pitch ) && ParseFloat( fields[7], out pitchRandom )
					&& ParseFloat( fields[8], out minDist ) && ParseFloat( fields[9], out maxDist ) ){
					sounds[fields[0]] = new SoundInfo( fields[1], ParseBool( fields[2] ), ParseBool( fields[3] ), volume, volumeRandom, pitch, pitchRandom, minDist, maxDist );
				}
				else{
					Debug.LogWarning( "[sound] bad row in sound table: " + line.Trim() );
				}
			}
		}

		private static bool ParseFloat( string text, out float value )
		{
			return float.TryParse( text, NumberStyles.Float, CultureInfo.InvariantCulture, out value );
		}

		private static bool ParseBool( string text )
		{
			return text == "1" || string.Equals( text, "true", StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// The table row for a new sound, or null when new sounds are blocked or the name is
		/// unknown (an empty name quietly, an unknown one with a warning).
		/// </summary>
		private SoundInfo Lookup( string name )
		{
			if( dontPlayAnySound || string.IsNullOrEmpty( name ) ){
				return null;
			}
			SoundInfo info;
			if( sounds.TryGetValue( name, out info ) == false ){
				Debug.LogWarning( "[sound] unknown sound: " + name );
				return null;
			}
			return info;
		}

		/// <summary>
		/// Takes a voice from the pool and sets it up for the sound, not started yet. Null when
		/// every voice is taken and none may be cut.
		/// </summary>
		private SoundSource Prepare( string name, string alias, SoundInfo info, int poolIndex, bool is3D )
		{
			SoundSource source = TakeVoice( pools[poolIndex] );
			if( source == null ){
				return null;
			}

			float volume = info.volume;
			if( info.volumeRandom > 0f ){
				volume += UnityEngine.Random.Range( -info.volumeRandom, info.volumeRandom );
			}
			volume = Mathf.Clamp( volume, 0f, 1f );

			float pitch = info.pitch;
			if( info.pitchRandom > 0f ){
				pitch += UnityEngine.Random.Range( -info.pitchRandom, info.pitchRandom );
			}

			// The settings: music by musicVolume and enableMusic, the rest by enableSound.
			bool mute = false;
			if( Global.config != null ){
				if( poolIndex == PoolMusic ){
					volume *= Global.config.musicVolume;
					mute = Global.config.enableMusic == false;
				}
				else{
					mute = Global.config.enableSound == false;
				}
			}

			source.soundInfo = info;
			source.soundName = name;
			source.aliasName = alias ?? string.Empty;
			source.is3D = is3D;
			source.volume = volume;
			source.targetObject = null;
			source.used = true;

			AudioSource audio = source.audioSource;
			if( audio != null ){
				audio.clip = Resources.Load<AudioClip>( clipFolder + "/" + info.path );
				audio.volume = volume;
				audio.pitch = pitch;
				audio.loop = info.loop;
				audio.mute = mute;
				audio.spatialBlend = is3D ? 1f : 0f;
				audio.minDistance = info.minDistance;
				audio.maxDistance = info.maxDistance;
			}

			source.gameObject.name = name;
			if( listener != null ){
				source.gameObject.transform.position = listener.position;
			}
			return source;
		}

		/// <summary>
		/// A free voice, else the oldest one that does not loop or is fading out (cut at once),
		/// else null. The voice moves to the end of the pool.
		/// </summary>
		private SoundSource TakeVoice( List<SoundSource> pool )
		{
			SoundSource found = null;
			foreach( SoundSource source in pool ){
				if( source != null && source.used == false ){
					found = source;
					break;
				}
			}
			if( found == null ){
				foreach( SoundSource source in pool ){
					if( source != null && ( source.audioSource == null || source.audioSource.loop == false || source.state == SoundSource.PlayState.FadeOut ) ){
						source.StopImmediately();
						found = source;
						break;
					}
				}
			}
			if( found != null ){
				pool.Remove( found );
				pool.Add( found );
			}
			return found;
		}

		/// <summary>
		/// Starts the voice and prints its console line; false when it did not start (a play
		/// callback vetoed it, and the voice is free again).
		/// </summary>
		private bool StartVoice( SoundSource source, string line )
		{
			source.Play( false );
			if( source.state != SoundSource.PlayState.Playing ){
				return false;
			}
			// A voice first switched on here has just run its Awake, which names it "(stopped)".
			source.gameObject.name = source.soundName;
			Host.Print( line );
			return true;
		}

		private static string SoundLine( string name, string alias )
		{
			return "[sound] " + name + ( string.IsNullOrEmpty( alias ) == false ? " (" + alias + ")" : "" );
		}

		private static void StopPool( List<SoundSource> pool, bool fadeOut )
		{
			foreach( SoundSource source in pool.ToArray() ){
				if( source != null && source.used ){
					source.Stop( fadeOut );
				}
			}
		}
	}
}
