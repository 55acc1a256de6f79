/*
 * Wraps text into a TextMesh so it fits a field width, measuring renderer bounds after each word
 * or character and using mTextMesh.text as a scratch buffer. Enabling calls onEnableTextField,
 * which initializes on first use and otherwise runs updateTextArea; that repeats redrawArea, which
 * feeds each source line to wrapLine, then setScrollLine shows a window of lines when the text
 * overflows the field height, and setColliderField sizes the collider to the field or the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(TextMesh))]
public class TextAreaMesh : MonoBehaviour 
{
	/// <summary>
	/// If this references another instance at initialization, that instance's settings and text are
	/// copied, and the field is then pointed at this one.
	/// </summary>
	[SerializeField] private TextAreaMesh _copySelf;
	/// <summary>
	/// 0 means no collider, 1 a BoxCollider, 2 a PolygonCollider2D; the collider getters rewrite it
	/// to match the components actually attached.
	/// </summary>
	[SerializeField] private int _colliderType;
	/// <summary>
	/// 0 fits the collider to the measured text, 1 to the whole field; the setter clamps to that
	/// range.
	/// </summary>
	[SerializeField] private int _colliderRectType;
	
	private TextMesh mTextMesh;
	public TextMesh unityTextMesh { get { return mTextMesh; } }
	
	[SerializeField] private string _text = string.Empty;
	public string text { get { return _text; } set { _text = value; } }
	
	/// <summary>
	/// While wrapping, holds the text up to the first line that overflowed the field height;
	/// afterwards, the visible window of lines.
	/// </summary>
	private string _displayed_text = string.Empty;
	public string displayed_text { get { return _displayed_text; } }
	
	[SerializeField] private float _fieldWidth = 1.0f;
	[SerializeField] private float _fieldHeight = 1.0f;
	[SerializeField] private float _defaultFontSize = 1.0f;
	
	[SerializeField] private bool _update_from_mesh = true;
	
	[SerializeField] private int _maxScrollLine;
	[SerializeField] private int _numLines;
	[SerializeField] private float _lineHeight;

	/// <summary>
	/// The whole wrapped text, ending with the newline wrapLine adds, from which setScrollLine cuts
	/// the visible window.
	/// </summary>
	private string _processed_text = string.Empty;
	private Vector3 _worldScale = Vector3.one;

	[SerializeField] private Vector3 _colliderAnchor = new Vector3();
	
	[SerializeField] private int _scrollLine;
	
	private bool first_init = true;
	/// <summary>
	/// Set, together with re_draw, when one character alone is wider than the field; it stops the
	/// line loop so the pass restarts with the widened field.
	/// </summary>
	private bool test_limited;
	private bool re_draw;
	private float _textWidth;
	private float _textHeight;

	void OnAwake()
	{
		onEnableTextField();
	}
	
	void OnEnable()
	{
		onEnableTextField();
	}
	
	void OnNetworkInstantiate(NetworkMessageInfo info)
	{
		onEnableTextField();
	}
	
	public void copyFromTextMesh(TextMesh _textMesh)
	{
		mTextMesh.alignment = _textMesh.alignment;
		mTextMesh.anchor = _textMesh.anchor;
		mTextMesh.characterSize = _textMesh.characterSize;
		mTextMesh.color = _textMesh.color;
		mTextMesh.font = _textMesh.font;
		mTextMesh.fontSize = _textMesh.fontSize;
		mTextMesh.fontStyle = _textMesh.fontStyle;
		mTextMesh.lineSpacing = _textMesh.lineSpacing;
		mTextMesh.offsetZ = _textMesh.offsetZ;
		mTextMesh.richText = _textMesh.richText;
		mTextMesh.tabSize = _textMesh.tabSize;
		mTextMesh.text = _textMesh.text;
		// A TextMesh draws glyphs from its font's material, so the renderer's material is replaced
		// with it.
		mTextMesh.GetComponent<Renderer>().material = mTextMesh.font.material;
	}
	
	public void copyFrom(TextAreaMesh _object)
	{
		copyFromTextMesh(_object.unityTextMesh);
		fieldWidth = _object.fieldWidth;
		fieldHeight = _object.fieldHeight;
		bool tmp = _object.update_from_mesh;
		update_from_mesh = false;
		text = _object.text;
		updateTextArea();
		update_from_mesh = tmp;
	}
	
	private void initTextMesh()
	{
		mTextMesh = GetComponent<TextMesh>();
		// Both getters run for their side effect of syncing _colliderType with the attached
		// colliders; the comparison result is unused.
		if( fieldCollider3D == fieldCollider2D )
		{
		}
		if( _copySelf != null )
		{
			copyFrom(_copySelf);
			_copySelf = this;
		}
		else
		{
			_copySelf = this;
			// On the very first enable, a placeholder text is shown and the field is sized to
			// exactly its measured bounds.
			if( first_init )
			{
				mTextMesh.characterSize = 0.1f;
				mTextMesh.text = "New Text Field";
				calcCurrentSize();
				fieldWidth = _textWidth;
				fieldHeight = _textHeight;
				text = mTextMesh.text;
				updateTextArea();
			}
		}
	}
	
	public void onEnableTextField()
	{
		if( mTextMesh==null )
		{
			initTextMesh();
		}
		else
		{
			updateTextArea();
		}
		first_init = false;
	}

	
	public BoxCollider fieldCollider3D
	{
		get
		{
			BoxCollider collider3D = gameObject.GetComponent<BoxCollider>();
			if(collider3D == null)
			{
				if(_colliderType == 1)
				{
					_colliderType = 0;
				}
			}
			else
			{
				if(_colliderType != 1)
				{
					_colliderType = 1;
				}
			}
			
			return collider3D;
		}
	}
	
	public PolygonCollider2D fieldCollider2D
	{
		get
		{
			PolygonCollider2D collider2D = gameObject.GetComponent<PolygonCollider2D>();
			if(collider2D == null)
			{
				if(_colliderType == 2)
				{
					_colliderType = 0;
				}
			}
			else
			{
				if(_colliderType != 2)
				{
					_colliderType = 2;
				}
			}
			
			return collider2D;
		}
	}
	
	public int colliderType
	{
		get
		{
			if( fieldCollider3D == fieldCollider2D )
			{
			}
			return _colliderType;
		}
		set
		{
			// Reading both getters first resyncs _colliderType, so the check compares against the
			// real components; setting 2 on an object with a BoxCollider destroys it at once and
			// adds a PolygonCollider2D.
			BoxCollider col3d = fieldCollider3D;
			PolygonCollider2D col2d = fieldCollider2D;
			if(_colliderType != value)
			{
				if(value < 0)
				{
					value = 0;
				}
				else if(value > 3)
				{
					value = 3;
				}
				
				if(value == 1)
				{
					if(col2d != null)
					{
						DestroyImmediate(col2d,false);
						col2d = null;
					}
					
					if(col3d == null)
					{
						col3d = gameObject.AddComponent<BoxCollider>();
						col3d.size = new Vector3(col3d.size.x,col3d.size.y,0.15f);
					}
				}
				else if(value == 2)
				{
					if (col3d != null)
					{
						DestroyImmediate(col3d, false);
						col3d = null;
					}
					
					if (col2d == null)
					{
						col2d = gameObject.AddComponent<PolygonCollider2D>();
					}
				}
				else
				{
					// Values 0 and 3 remove the BoxCollider if there is one, otherwise the
					// PolygonCollider2D, so at most one collider goes per call.
					if (col3d != null)
					{
						DestroyImmediate(col3d,false);
						col3d = null;
					}
					else if (col2d != null)
					{
						DestroyImmediate(col2d,false);
						col2d = null;
					}
				}
			}
			
			_colliderType = value;
		}
	}
	
	public int colliderRectType
	{
		get { return _colliderRectType; }
		set
		{
			_colliderRectType = value;
			if(_colliderRectType < 0)
			{
				_colliderRectType = 0;
			}
			else if(_colliderRectType > 1)
			{
				_colliderRectType = 1;
			}
		}
	}
	
	public float fieldWidth { get { return _fieldWidth; } set { _fieldWidth = value; } }
	public float fieldHeight { get { return _fieldHeight; } set { _fieldHeight = value; } }
	public float defaultFontSize { get { return _defaultFontSize; } }
	
	public bool update_from_mesh 
	{
		get { return _update_from_mesh; }
		set
		{
			_update_from_mesh = value;
		}
	}
	
	public int maxScrollLine { get { return _maxScrollLine; } }
	public int numLines { get { return _numLines; } }
	public float lineHeight { get { return _lineHeight; } }
	
	public int scrollLine
	{
		get
		{
			return _scrollLine;
		}
		// Only clamps and stores; the shown lines change on the next setScrollLine.
		set
		{
			if(value < 0)
			{
				value = 0;
			}
			else if(value > _maxScrollLine)
			{
				value = _maxScrollLine;
			}
			_scrollLine = value;
		}
	}
	
	public void updateTextOnly()
	{
		if( mTextMesh==null )
		{
			onEnableTextField();
		}
		mTextMesh.text = text;
	}
	
	public void updateTextArea()
	{
		if( mTextMesh==null )
		{
			onEnableTextField();
		}
		
		re_draw = true;
		
		// A completed pass clears re_draw; widening the field for an oversized character sets it
		// again and repeats the pass.
		while(re_draw)
		{
			redrawArea();
		}
		
		setColliderField();
	}
	
	private void redrawArea()
	{
		_numLines = 0;
		_displayed_text = string.Empty;
		_processed_text = string.Empty;
		
		if( text.Length <= 0 )
		{
			_textWidth = _textHeight = 0;
			mTextMesh.text = string.Empty;
			re_draw = false;
			return;
		}
		
		test_limited = false;
		mTextMesh.text = " ";
		calcCurrentSize();
		_lineHeight = _textHeight;
		
		mTextMesh.text = string.Empty;
		
		string[] lines = text.Split('\n');
		int line_count = lines.Length;
		for ( int i = 0; i < line_count; ++i)
		{
			wrapLine( lines[i], i );
			if(test_limited)
			{
				break;
			}
		}
		
		// A pass that asked for a redraw left partial text, so the scroll window is built only
		// after a completed pass.
		if(!re_draw)
		{
			_processed_text = mTextMesh.text;
			setScrollLine();
		}
		
		calcCurrentSize();
		// The field grows to fit what the mesh now shows: all wrapped text, or the scroll window.
		if(_textHeight > _fieldHeight)
		{
			fieldHeight = _textHeight;
		}
	}
	
	public void setScrollLine()
	{
		if( mTextMesh==null )
		{
			onEnableTextField();
		}
		
		// Nothing overflowed, so all wrapped text is shown minus its trailing newline, and
		// scrolling is reset.
		if(_displayed_text.Length == 0)
		{
			_displayed_text = mTextMesh.text;
			_maxScrollLine = 0;
			_scrollLine = 0;
			
			if(_displayed_text.EndsWith("\n"))
			{
				mTextMesh.text = _displayed_text.Substring(0, _displayed_text.Length - 1);				
			}

			_numLines = mTextMesh.text.Split('\n').Length;
			return;
		}
		
		string[] _processed_lines = _processed_text.Split('\n');
		string[] _displayed_lines = _displayed_text.Split('\n');
		
		_numLines = _displayed_lines.Length;
		_maxScrollLine = _processed_lines.Length - _numLines - 1;
		
		if( _maxScrollLine < 0 )
		{
			_maxScrollLine = 0;
		}
		
		if( _scrollLine > _maxScrollLine )
		{
			_scrollLine = _maxScrollLine;
		}
		
		string[] _todisplay_lines = new string[_numLines];
		Array.Copy(_processed_lines, _scrollLine, _todisplay_lines, 0, _numLines);	
		_displayed_text = string.Join("\n", _todisplay_lines);
		
		mTextMesh.text = _displayed_text;
	}
	
	public Vector3 worldScale
	{get{return new Vector3(_worldScale.x, _worldScale.y, _worldScale.z);}}
	public float textWidth {get{return _textWidth;}}
	public float textHeight {get{return _textHeight;}}
	
	private void calcCurrentSize()
	{
		// Rotation is cleared while reading world-space bounds so the size is the text's own
		// extent rather than a rotated box; the sizes still include world scale.
		Quaternion rot = mTextMesh.transform.rotation;
		mTextMesh.transform.rotation = Quaternion.identity;
		Bounds _source = mTextMesh.GetComponent<Renderer>().bounds;
		_textWidth = _source.size.x;
		_textHeight = _source.size.y;
		mTextMesh.transform.rotation = rot;
	}
	
	private void wrapLine( string _s, int _line_num )
	{
		char _char;
		List<char> _chars = new List<char>(_s.ToCharArray());
		
		// Both start from the text accumulated from previous lines, so widths measured below cover
		// the widest line so far.
		string _current_line = mTextMesh.text;
		string _current_test = mTextMesh.text;
		string _new_word = string.Empty;
		string _s_char1 = string.Empty;
		
		int word_count = 0;
		
		int last_space_pos = 0;
		
		string _chunk = string.Empty;
		
		int total_chars = _chars.Count;
		for(int _char_pos = 0; _char_pos < total_chars; ++_char_pos)
		{
			_char = _chars[_char_pos];
			_s_char1 = _char.ToString();
			
			_new_word += _s_char1;
			
			// A word ends at a space, which stays attached to it, or at the line's last character.
			if(_char == ' ' || _char_pos == total_chars - 1)
			{
				// word_count is reset after every word, so each word is first measured alone to
				// see whether it must be split.
				if(word_count == 0)
				{
					mTextMesh.text = _new_word;
					calcCurrentSize();
					if( _textWidth > _fieldWidth )
					{
						_chunk = string.Empty;
						char[] _word_chars = _new_word.ToCharArray();
						_new_word = string.Empty;
						for(int _wchar_pos = 0; _wchar_pos < _word_chars.Length; ++_wchar_pos)
						{
							_s_char1 = _word_chars[_wchar_pos].ToString();
							_chunk += _s_char1;
							mTextMesh.text = _chunk;
							calcCurrentSize();
							if( _textWidth > _fieldWidth )
							{
								// Even one character overflows, so the field is widened to that
								// character and the whole text is redrawn.
								if(_wchar_pos < 1)
								{
									fieldWidth = _textWidth;
									re_draw = true;
									test_limited = true;
									return;
								}
								else
								{
									// A space goes before the first overflowing character and the
									// scan rewinds to the word's start; a word at index 0 whose
									// fifth character overflows is split at index 4, and _char_pos
									// becomes -1 so the loop resumes at 0.
									if(last_space_pos > 0)
									{
										_chars.Insert(last_space_pos + _wchar_pos+1, ' ');
										_char_pos = last_space_pos;
									}
									else
									{
										_chars.Insert(last_space_pos + _wchar_pos, ' ');
										_char_pos = last_space_pos - 1;
									}
									total_chars = _chars.Count;
									break;
								}
							}
						}
						continue;
					}
				}
				
				mTextMesh.text = _current_line + _new_word;
				calcCurrentSize();
				word_count++;
				// Too wide with the word appended, so the word moves onto a new line.
				if( _textWidth > _fieldWidth )
				{
					// * NOTE: as we know, the new word doesn't fit
					// so, to fix the width of textfield, we should
					// set the previous line of text as a curren text value,
					// and set the new word with a new line.
					if(_current_line.Length > 0)
					{
						mTextMesh.text = _current_line + "\n" + _new_word;
					}
					else
					{
						mTextMesh.text = _new_word;
					}
					
					calcCurrentSize();
					// The first time the text grows taller than the field, the text before this
					// word becomes the visible portion.
					if( _textHeight > _fieldHeight )
					{
						if(_displayed_text.Length == 0)
						{
							_displayed_text = _current_line;
						}
					}
				}
				
				_current_line = mTextMesh.text;
				last_space_pos = _char_pos;
				word_count = 0;
				_new_word = string.Empty;
			}
		}
		
		_current_test = mTextMesh.text;
		mTextMesh.text += "\n";
		calcCurrentSize();
		if(_textHeight > _fieldHeight )
		{
			if(_displayed_text.Length == 0)
			{
				_displayed_text = _current_test;
			}
		}
		re_draw = false;
	}
	
	public Vector3 colliderAnchor { get { return new Vector3(_colliderAnchor.x, _colliderAnchor.y, _colliderAnchor.z); } }
	
	private void setColliderField()
	{
		_worldScale = transform.lossyScale;
		
		Vector3 collider_field = new Vector3();
		Vector3 text_field = new Vector3();
		
		float _fieldWidth = fieldWidth;
		float _fieldHeight = fieldHeight;
		float _textWidth = this._textWidth;
		float _textHeight = this._textHeight;
		
		// A negative character size mirrors the text, so all extents are negated to keep corners
		// on the correct side.
		if(mTextMesh.characterSize < 0)
		{
			_fieldWidth = -_fieldWidth;
			_fieldHeight = -_fieldHeight;
			_textWidth = -_textWidth;
			_textHeight = -_textHeight;
		}
		
		// Bounds were measured in world space; dividing by lossyScale gives the local units the
		// colliders use.
		_fieldWidth /= _worldScale.x;
		_fieldHeight /= _worldScale.y;
		_textWidth /= _worldScale.x;
		_textHeight /= _worldScale.y;
		
		// Each case moves from the text pivot to the top-left corner of the field and of the text;
		// for MiddleCenter with a 4 by 2 field at scale 1, the corner is (-2, 1).
		switch(mTextMesh.anchor)
		{
		case TextAnchor.UpperCenter:
			collider_field.x -= _fieldWidth/2;
			collider_field.y += _fieldHeight;
			
			text_field.x -= _textWidth/2;
			text_field.y += _textHeight;
			break;
		case TextAnchor.UpperLeft:
			collider_field.y += _fieldHeight;
			
			text_field.y += _textHeight;
			break;
		case TextAnchor.UpperRight:
			collider_field.x -= _fieldWidth;
			collider_field.y += _fieldHeight;
			
			text_field.x -= _textWidth;
			text_field.y += _textHeight;
			break;
		case TextAnchor.MiddleCenter:
			collider_field.x -= _fieldWidth/2;
			collider_field.y += _fieldHeight/2;
			
			text_field.x -= _textWidth/2;
			text_field.y += _textHeight/2;
			break;
		case TextAnchor.MiddleLeft:
			collider_field.y += _fieldHeight/2;
			
			text_field.y += _textHeight/2;
			break;
		case TextAnchor.MiddleRight:
			collider_field.x -= _fieldWidth;
			collider_field.y += _fieldHeight/2;
			
			text_field.x -= _textWidth;
			text_field.y += _textHeight/2;
			break;
		case TextAnchor.LowerCenter:
			collider_field.x -= _fieldWidth/2;
			
			text_field.x -= _textWidth/2;
			break;
		case TextAnchor.LowerLeft:
			break;
		case TextAnchor.LowerRight:
			collider_field.x -= _fieldWidth;
			
			text_field.x -= _textWidth;
			break;
		}
		_colliderAnchor.x = collider_field.x;
		_colliderAnchor.y = collider_field.y;
		_colliderAnchor.z = collider_field.z;
		
		if(colliderRectType == 0)
		{
			collider_field = text_field;
			_fieldWidth = _textWidth;
			_fieldHeight = _textHeight;
		}
		
		BoxCollider collider3D = fieldCollider3D;
		if(collider3D != null)
		{
			// The center is the corner plus half the size, so the MiddleCenter example gives (0,
			// 0) with size 4 by 2.
			collider3D.center = new Vector3(collider_field.x + _fieldWidth / 2, collider_field.y - _fieldHeight / 2, collider_field.z);
			collider3D.size = new Vector3(_fieldWidth, _fieldHeight, collider3D.size.z);
		}
		
		PolygonCollider2D collider2D = fieldCollider2D;
		if(collider2D != null)
		{
			Vector3 point1 = new Vector3(collider_field.x + _fieldWidth, collider_field.y, collider_field.z);
			Vector3 point2 = new Vector3(point1.x, collider_field.y - _fieldHeight, collider_field.z);
			Vector3 point3 = new Vector3(collider_field.x, point2.y, collider_field.z);
			collider2D.pathCount = 1;
			collider2D.points = new Vector2[]{new Vector3(collider_field.x, collider_field.y), new Vector3(point1.x, point1.y), new Vector3(point2.x, point2.y), new Vector3(point3.x, point3.y) };
		}
	}
}
