/*
 * Plays the game's audio through one looping music source and a set of one-shot sources that each
 * hold a single clip. The constructor builds the one-shot table from a list of names. In debug
 * mode it scans the se resource folder and rewrites se.txt. Otherwise it reads that list back as a
 * text resource, and each name becomes a clip loaded from "SE/" plus its own AudioSource. The
 * music methods act only on audioPlaying, so CreateObject must run first. PlayAsBGM loads and
 * caches music clips by name and sets loop points, which UpdateLoopCheck applies each time it is
 * called.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Assets._PlayerScript;

namespace Assets._PlayerScript
{
	public class Audio
	{
		/// <summary>
		/// Music clips keyed by the last segment of their resource path; PlayAsBGM fills it lazily
		/// from "BGM/", caching only clips that loaded.
		/// </summary>
		private Dictionary<string, AudioClip> m_vtAllAudioSource;
		/// <summary>
		/// Name last passed to PlayAsBGM while a source existed; PlayAsBGM compares against it to
		/// decide whether the clip must be swapped.
		/// </summary>
		private string m_currentResouceName;
		/// <summary>
		/// The single music source, set only by CreateObject; until then the null checks in
		/// StopBGM, Pause, ResumeBGM, IsPlaying and PlayAsBGM make those calls do nothing.
		/// </summary>
		private AudioSource audioPlaying;
		private GameObject audioObject;

		/// <summary>
		/// Clips registered by AddKoukaResource, keyed by file name without folder; a key maps to
		/// null when its load failed.
		/// </summary>
		private Dictionary<string, AudioClip> m_vtKouka;
		/// <summary>
		/// One AudioSource per loaded clip under the same key, so each sound plays at most once at
		/// a time and PlayAsSE must either skip or restart it.
		/// </summary>
		private Dictionary<string, AudioSource> m_vtKoukaObject;

		private GameObject m_parent;

		/// <summary>
		/// Loop points stay at -1 until SetLoopPoint runs; an end of -1 (a track not in the loop
		/// tables) means no loop point, and UpdateLoopCheck leaves the track alone.
		/// </summary>
		private float m_dwLoopEndPoint = -1;
		private float m_dwLoopStartPoint = -1;

		public Audio()
		{
			InitAudio();
		}
		
		public bool IsExistSound(string sSoundName)
		{
			return m_vtAllAudioSource.ContainsKey(sSoundName);
		}

		/// <summary>
		/// Setting converted to a 0–1 fraction, e.g. 75 gives 0.75; it is read at every play, so a
		/// changed setting applies to the next sound.
		/// </summary>
		private static float m_seVolumn
		{
			get
			{
				return Global.setting3.KOUKAON/100f;
			}
		}

		/// <summary>
		/// 効果音を登録します
		/// </summary>
		public void InitAudio()
		{
			// The parent is looked up only once, but the three tables are replaced on every call,
			// so objects made by an earlier call stay in the scene without being referenced here.
			if (m_parent == null)
			{
				m_parent = GameObject.Find("koukaObjects");
				CommonFunctions.SetDontDestory(m_parent);
			}

			m_vtAllAudioSource = new Dictionary<string, AudioClip>();
			m_vtKouka = new Dictionary<string, AudioClip>();
			m_vtKoukaObject = new Dictionary<string, AudioSource>();


			if (Global.G_dwDebug > 0)
			{
				var dir = "Assets/Resources/se";
				if (Directory.Exists(dir))
				{
					// Unity's .meta files are skipped so that only the audio assets become
					// entries.
					var seels = Directory.GetFiles(dir).ToList().Where(s => !s.Contains(".meta")).ToList();
					
					StringBuilder sContent = new StringBuilder();

					seels.ForEach((file) =>
					              {
					              	var s1=file.LastIndexOf(Path.DirectorySeparatorChar);
					              	// Takes the text between the last separator and the last dot,
					              	// e.g. ".../se/jump.wav" gives "jump".
					              	var s = file.Substring(s1 + 1, file.LastIndexOf(".") - s1 - 1);
					              	              		
					              	AddKoukaResource("SE/" + s);
					              
						              	sContent.AppendLine(s);
					              }
					              );

					//init時にセで一覧の更新
					using (var fs = File.Open("Assets/Resources/se.txt", FileMode.Create, FileAccess.ReadWrite))
					using (var sw = new StreamWriter(fs))
						sw.Write(sContent.ToString());
				}
			}
			else
			{
				// Reads the list the debug branch wrote instead of scanning a folder; if no "se"
				// text asset exists, txtASet is null and ToString throws.
				var txtASet=(TextAsset)Resources.Load("se");
				var x = txtASet.ToString();
				// CRLF and bare LF line breaks are both split on, since the debug path writes the
				// list with the system's own line ending.
				List<string> tmpList=x.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
				
				foreach (string STR in tmpList)
				{
					if (!string.IsNullOrEmpty(STR.Trim()))
					{
						AddKoukaResource("SE/" + STR);
					}
				}
			}
		}

		/// <summary>
		/// Binds audioPlaying to the object named sPath, creating a looping source when no such
		/// object exists; an existing object without an AudioSource leaves audioPlaying null.
		/// </summary>
		public void CreateObject(string sPath)
		{
			GameObject g = GameObject.Find(sPath);
			if (g == null)
			{
				audioObject = new GameObject(sPath);
				audioPlaying = audioObject.AddComponent<AudioSource>();
				audioPlaying.loop = true;
				CommonFunctions.SetDontDestory(audioObject);
			}
			else
			{
				audioObject = g;
				audioPlaying = audioObject.GetComponent<AudioSource>();
			}
		}

		/// <summary>
		/// Adds the audio resource.
		/// </summary>
		/// <param name='sPath'>
		/// S path.
		/// </param>
		protected void AddAudioResource(string sPath)
		{
			// Key is the last path segment, so "BGM/Town" is stored as "Town"; Dictionary.Add
			// throws on a repeated key, and a failed load is still stored as null.
			var s=sPath.Split('/').Last();
			m_vtAllAudioSource.Add(s, (AudioClip)Resources.Load(sPath));
			if (m_vtAllAudioSource[s]==null)
			{
				Debug.Log(" no resource found:" + sPath+". key is "+s);
			}
		}

		/// <summary>
		/// Adds the kouka resource.
		/// </summary>
		/// <param name='sPath'>
		/// S path.
		/// </param>
		protected void AddKoukaResource(string sPath)
		{
			var s = sPath.Split('/').Last();
			// A repeated name is only logged, so two paths ending in the same name keep the first
			// clip.
			if (!m_vtKouka.ContainsKey(s))
			{
				m_vtKouka.Add(s, (AudioClip)Resources.Load(sPath));
				
				// A failed load leaves a null clip and no source, so PlayAsSE later logs "no key"
				// for that name.
				if (m_vtKouka[s]==null)
				{
					Debug.Log(" no resource found:" + sPath+". key is "+s);
					return;
				}
				else
				{
					CommonFunctions.SetDontDestory(m_vtKouka[s]);
					// When a template object named dummyKouka exists, each sound gets a copy
					// placed at (-500,-500,-500) so the template's AudioSource settings carry
					// over; copies are not put under m_parent.
					var dummyObj = GameObject.Find("dummyKouka");
					if (dummyObj == null)
					{
						GameObject koukaObject = new GameObject("kouka_" + s);
						AudioSource audioSource = koukaObject.AddComponent<AudioSource>();
						
						audioSource.clip = m_vtKouka[s];
						audioSource.playOnAwake = false;
						m_vtKoukaObject.Add(s, audioSource);
						CommonFunctions.SetDontDestory(audioSource);
						
						//効果音の場合、探しておいたデータを入れて管理しやすいように置いておく
						if (m_parent == null)
						{
							m_parent = GameObject.Find("koukaObjects");
						}
						koukaObject.transform.parent = m_parent.transform;
					}
					else
					{
						var copy = CommonFunctions.Instantiate2(dummyObj, new Vector3(-500, -500, -500),Quaternion.identity);
						var audioSource = copy.GetComponent<AudioSource>();
						audioSource.clip = m_vtKouka[s];
						m_vtKoukaObject.Add(s, audioSource);
						
						CommonFunctions.SetDontDestory(audioSource); 
					}
					
				}
			}
			else
			{
				Debug.Log(s+" is already contained");
			}
		}

		/// <summary>
		/// Folder prefixes are stripped to match AddKoukaResource's keys; an idle source starts,
		/// while a busy one restarts only when canRensha is true, otherwise the call is dropped.
		/// </summary>
		public void PlayAsSE(string resourceName, bool canRensha, bool is2D, Vector3 pos, float chien)
		{
			resourceName = resourceName.Split('/').Last();

			if (m_vtKouka.ContainsKey(resourceName))
			{
				var clip = m_vtKouka[resourceName];
				if (m_vtKoukaObject.ContainsKey(resourceName))
				{
					var se = m_vtKoukaObject[resourceName];
					if (is2D)
					{
						if (!se.isPlaying)
						{
							se.volume = m_seVolumn;
							se.loop = false;

                            // chien is turned into samples at 44100 Hz, the unit of
                            // AudioSource.Play(ulong); e.g. 0.5 gives a delay of 22050 samples.
                            se.Play((ulong)Math.Round(chien * 44100f));
						}
						else if (canRensha)
						{
							se.volume = m_seVolumn;
							se.Stop();
							se.Play((ulong)Math.Round(chien * 44100f));
						}
					}
				}
				else
				{
					Debug.Log("no key:" + resourceName);
				}
			}
		}
		
		/// <summary>
		/// EffectData消すとき用
		/// </summary>
		/// <param name="resourceName"></param>
		public void StopSE(string resourceName)
		{
			resourceName = resourceName.Split('/').Last();

			if (m_vtKouka.ContainsKey(resourceName))
			{
				var clip = m_vtKouka[resourceName];
				if (m_vtKoukaObject.ContainsKey(resourceName))
				{
					var se = m_vtKoukaObject[resourceName];
					se.Stop ();
				}
			}
		}
		
		/// <summary>
		/// Plays in 2D with no delay.
		/// </summary>
		public void PlayAsSE(string resourceName, bool canRensha = true)
		{
			PlayAsSE(resourceName, canRensha, true,Vector3.zero,0);
		}


		/// <summary>
		/// Sets the volumn BGM.
		/// </summary>
		/// <param name='value'>
		/// Value.
		/// </param>
		public static void SetVolumnBGM(float value)
		{
			// Goes to the shared instance held by Global, not to any particular Audio object.
			Global.GetInstance().AudioSound.SetBGMVolumn(value);
		}

		public void StopBGM()
		{
			if (audioPlaying == null)
			{
				return;
			}
			else
			{
				audioPlaying.Stop();
			}
		}

		public void Pause()
		{
			if (audioPlaying != null)
			{
				audioPlaying.Pause();
			}
		}
		
		public void ResumeBGM()
		{
			if (audioPlaying != null)
			{
				audioPlaying.Play();
			}
		}

		public AudioSource CurrentAudioSource
		{
			get
			{
				return audioPlaying;
			}
		}
		public string CurrentResourceName
		{
			get
			{
				return m_currentResouceName;
			}
		}
		public bool IsPlaying
		{
			get
			{
				if (audioPlaying != null)
				{
					return audioPlaying.isPlaying;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Sets the loop point.
		/// </summary>
		/// <param name='resourceName'>
		/// Resource name.
		/// </param>
		protected void SetLoopPoint(string resourceName)
		{
			m_dwLoopStartPoint = GetLoopStartPointTime(resourceName);
			m_dwLoopEndPoint = GetLoopEndPointTime(resourceName);
		}

		/// <summary>
		/// Requires CreateObject to have run, since there is no null check here.
		/// </summary>
		public void SetPlayTimeBySecond(float time)
		{
			audioPlaying.time = time;
		}

		/// <summary>
		/// Must be polled, because nothing else applies the loop. With start 10.774 and end
		/// 130.774, once playback reaches 130.774 the time is set to 10.774, so that span repeats.
		/// Tracks with an end of -1 are left alone.
		/// </summary>
		public void UpdateLoopCheck()
		{
			if (audioPlaying != null)
			{
				if (m_dwLoopEndPoint >= 0 && audioPlaying.time >= m_dwLoopEndPoint)
				{
					audioPlaying.time = m_dwLoopStartPoint;
				}
			}
		}

		/// <summary>
		/// Runs two independent steps. A new name swaps the clip and starts it. Then a stopped
		/// source is restarted with the same delay, so repeating a call with the same name resumes
		/// a track that ended, without restarting one that is playing.
		/// </summary>
		public void PlayAsBGM(string resourceName, float chien)
		{
			if (m_currentResouceName != resourceName && audioPlaying != null)
			{
				m_currentResouceName = resourceName;
				if (m_vtAllAudioSource.ContainsKey(resourceName))
				{
					audioPlaying.clip = m_vtAllAudioSource[resourceName];
				}
				else
				{
					// A clip that cannot be loaded is not cached; the source is left with no clip, so
					// the previous track does not play on under the new name.
					AudioClip clip = (AudioClip)Resources.Load("BGM/" + resourceName);
					if (clip != null)
					{
						m_vtAllAudioSource.Add(resourceName, clip);
						
						audioPlaying.clip = m_vtAllAudioSource[resourceName];
						
					}
					else
					{
						audioPlaying.clip = null;
					}
					
				}
				
				// Loop points are refreshed together with the clip so UpdateLoopCheck never
				// applies the previous track's points.
				SetLoopPoint(resourceName);
				audioPlaying.Play((ulong)Math.Round(chien * 44100f));
			}
			if (audioPlaying != null && !audioPlaying.isPlaying)
			{
				SetLoopPoint(resourceName);
				audioPlaying.Play((ulong)Math.Round(chien * 44100f));
			}
		}
		
		/// <summary>
		/// Sets the volumn BGM.
		/// </summary>
		/// <param name='value'>
		/// Value.
		/// </param>
		public void SetBGMVolumn(float value)
		{
                if (audioPlaying != null)
                {
                    audioPlaying.volume = value;
                }
        }
		
		/// <summary>
		/// どこからループするか秒で指定
		/// </summary>
		/// <returns>
		/// The loop end point time.
		/// </returns>
		/// <param name='resourceName'>
		/// Resource name.
		/// </param>
		private float GetLoopEndPointTime(string resourceName)
		{
			// Returns the seconds at which playback jumps back; any unlisted name returns -1,
			// which disables looping.
			switch (resourceName)
			{
			case "リフレーン":
				return 130.774f;
			case "ネクロファンタジア":
				return 146.041f;
			default:
				return -1;
			}
		}

		/// <summary>
		/// どこで終了か秒で指定
		/// </summary>
		/// <returns>
		/// The loop start point time.
		/// </returns>
		/// <param name='resourceName'>
		/// Resource name.
		/// </param>
		private float GetLoopStartPointTime(string resourceName)
		{
			// Returns the seconds to jump back to; each name listed here is also listed in the
			// end-point table.
			switch (resourceName)
			{
			case "リフレーン":
				return 10.774f;
			case "ネクロファンタジア":
				return 16.058f;
			default:
				return -1;
			}
		}
	}
}
