/*
 * Wraps one AudioSource as a pooled voice that a SoundManager drives. The used flag must be true
 * before Play will start it. Update then moves the volume toward the volume field, or fades it to
 * zero. Every stop path ends in StopImmediately, which clears the clip, deactivates the object and
 * releases it by resetting used. The manager's play and stop callbacks and its music flag are
 * updated along the way.
 */
using UnityEngine;

namespace Sound
{
	public class SoundSource : MonoBehaviour
	{
		public SoundManager soundManager;

		/// <summary>
		/// 再生ステート.
		/// </summary>
		public enum PlayState
		{
			Stopped,
			Playing,
			FadeOut,
		}

		/// <summary>
		/// 現在のステートを取得.
		/// </summary>
		public PlayState state { get; private set; }

		//再生するサウンド情報
		public SoundInfo soundInfo;

		//オーディオソース
		public AudioSource audioSource;

		//トランスフォーム
		public Transform transform;

		//格納しているサウンド名.
		public string soundName = string.Empty;

		//格納しているサウンドの別名（エイリアス）.
		public string aliasName = string.Empty;

		//親オブジェクト.
		public Transform targetObject = null;

		//サウンドが再生中ならTrue.
		public bool used = false;

		//サウンドが3Dならtrue.
		public bool is3D = false;

		//現在のボリューム.
		public float volume = 1.0f;



		/// <summary>
		/// 起動時の初期化処理
		/// </summary>
		private void Awake()
		{
			// A fresh source starts Stopped, so the first Play call can pass its state check.
			state = SoundSource.PlayState.Stopped;
			this.gameObject.name = ("(stopped)");
			this.transform = this.gameObject.GetComponent<Transform>();
		}

		/// <summary>
		/// 無効化時の停止処理
		/// </summary>
		void OnDisable()
		{
			StopImmediately();
		}

		/// <summary>
		/// サウンドの停止をチェックする.
		/// 停止していない場合、音源の座標を親オブジェクトと同期する.
		/// </summary>
		void Update () 
		{
			// A source that was never claimed, or has been released, switches its own object off
			// and does nothing more.
			if( used == false ){
				this.gameObject.SetActive( false );
				return;
			}

			switch( this.state ){

			//停止.
			case PlayState.Stopped:
				break;

			//再生中.
			case PlayState.Playing:

				// クリップがセットされていない時.
				if( this.audioSource == null || this.audioSource.clip == null || this.audioSource.isPlaying == false ){
					// Playback that ends by itself, such as a non-looping clip reaching its end,
					// is handled as a stop.
					StopImmediately();
				}
				else{

					// Volume moves toward the target at 0.4 per second, so a fade-in from 0 to 1.0
					// takes about 2.5 seconds; Min and Max keep it from overshooting.
					if( this.volume != this.audioSource.volume ){
						if( this.volume > this.audioSource.volume ){
							this.audioSource.volume = Mathf.Min( this.audioSource.volume + Time.deltaTime * 0.4f, this.volume );
						}
						else{
							this.audioSource.volume = Mathf.Max( this.audioSource.volume - Time.deltaTime * 0.4f, this.volume );
						}
					}
				}
				break;

			case PlayState.FadeOut:
				if( this.audioSource == null || this.audioSource.clip == null || this.audioSource.isPlaying == false ){
					StopImmediately();
				}
				else{
					this.audioSource.volume = Mathf.Max( this.audioSource.volume - Time.deltaTime * 0.4f, 0f );

					// The exact comparison with zero works because Max clamps the value to 0.
					if( this.audioSource.volume == 0f ){
						StopImmediately();
					}
				}
				break;
			}

			//トランスフォームの同期.
			if( targetObject != null ){
				this.transform.position = targetObject.position;
			}
		}
		
		/// <summary>
		/// サウンドを再生する.
		/// </summary>
		public void Play( bool fadeIn ){

			if( used == false ){
				return;
			}
			// A source that is already Playing or fading out is not restarted.
			if( this.state != PlayState.Stopped ){
				return;
			}

			// The manager's play callback can veto playback; a refusal releases the source.
			if( soundManager != null && soundManager.playCallback != null ){ 
				if( soundManager.playCallback( soundName, aliasName, this ) == false ){ 
					StopImmediately();
					return;
				}
			} 

			// A clip that is already playing is also refused, and the source is released.
			if( this.audioSource == null || this.audioSource.clip == null || audioSource.isPlaying == true ){
				StopImmediately();
				return;
			}

			this.gameObject.SetActive( true );

			this.state = PlayState.Playing;

			// 再生.
			this.audioSource.volume = fadeIn == true ? 0 : this.volume;
			this.audioSource.Play();
		}

		/// <summary>
		/// サウンドを停止する.
		/// </summary>
		public void Stop( bool fadeOut ){
			if( used == false ){
				return;
			}

			if( this.audioSource == null || this.audioSource.clip == null  ){
				StopImmediately();
				return;
			}

			// 停止しているか、ループせずにフェードアウトしない場合には即座に停止.
			bool isStopImmediately = ( this.state == PlayState.Stopped || ( fadeOut == false && this.audioSource.loop == false ) );

			// A looping source fades out even when fadeOut is false; only non-looping clips stop
			// at once.
			if ( isStopImmediately ) {
				StopImmediately();
			}
			else {
				// Only a Playing source fires the stop callback here, so a second Stop during
				// FadeOut stays silent.
				bool wasPlaying = this.state == PlayState.Playing;
				this.state = PlayState.FadeOut;

				if (soundManager != null && soundManager.isPlayingMusic && soundManager.playingMusic == this) {
					soundManager.isPlayingMusic = false;
				}

				if ( soundManager != null && soundManager.stopCallback != null && wasPlaying ) {
					soundManager.stopCallback( soundName, aliasName, this );
				}
			}
		}

		/// <summary>
		/// サウンドを即時停止する.
		/// </summary>
		public void StopImmediately()
		{
			if( used == false ){
				return;
			}

			// Leaving FadeOut does not repeat the stop callback, because Stop already fired it
			// when the fade began.
			bool wasPlaying = this.state == PlayState.Playing;
			this.state = PlayState.Stopped;

			if( soundManager != null && soundManager.isPlayingMusic && soundManager.playingMusic == this ){
				soundManager.isPlayingMusic = false;
			}

			if( soundManager != null && soundManager.stopCallback != null && wasPlaying ){
				soundManager.stopCallback( soundName, aliasName, this );
			}

			if( this.audioSource != null ){
				if( this.audioSource.isPlaying == true ){
					this.audioSource.Stop();
				}
				
				if( this.audioSource.clip != null ){
					this.audioSource.clip = null;
				}
			}

			this.gameObject.name = ("(stopped)");

			this.gameObject.SetActive( false );

			// Clearing used last means Play refuses this source until it is claimed again.
			used = false;
		}
	}
}
