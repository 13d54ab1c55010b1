/*
 * Holds the settings for one sound as plain public fields, filled once by the constructor. Nothing
 * here checks them, so values such as volume, pitch or the 3D distances are whatever the caller
 * passes.
 */
using UnityEngine;

namespace Sound 
{
	public class SoundInfo
	{
		//サウンドパス
		public string path;

		//3Dフラグ
		public bool is3D;

		//ループフラグ
		public bool loop;

		//音量
		public float volume;

		//音量ランダム
		public float volumeRandom;

		//ピッチ
		public float pitch;

		//ピッチランダム
		public float pitchRandom;

		//適応最短距離（3D）
		public float minDistance;

		//適応最長距離（3D）
		public float maxDistance;

		//コンストラクタ
		public SoundInfo( string path, bool is3D, bool loop, float volume, float volumeRandom, float pitch, float pitchRandom, float minDist, float maxDist )
		{
			this.path = path;
			this.is3D = is3D;
			this.loop = loop;
			this.volume = volume;
			this.volumeRandom = volumeRandom;
			this.pitch = pitch;
			this.pitchRandom = pitchRandom;
			this.minDistance = minDist;
			this.maxDistance = maxDist;
		}
	}
}
