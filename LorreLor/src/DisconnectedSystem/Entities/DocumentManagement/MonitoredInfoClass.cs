/*
 * Wraps single values of five types (bool, date, image, int, string) with a change flag. Writing
 * through Load stores a value without marking it changed, so it serves for filling in initial
 * data. Writing through the main property stores the value and sets Changed. No member resets
 * Changed, so once set it stays true for the object's lifetime.
 */
using System;
using System.Drawing;

namespace LorreLor.DisconnectedSystem.Entities.DocumentManagement
{
    public class MonitoredInfoClassBoolean
    {
        private bool _value = false;
        private bool _changed = false;
        /// <summary>
        /// Write-only, so loaded data can be set without being reported as a user change.
        /// </summary>
        public bool Load 	{set {_value = value;}} 
        public bool Value
        {
            get
            {
                return _value;
            }
            set 
            {
                _value = value;
                _changed = true;
            }		
        }
        public bool Changed		{get{return _changed;}}		
    }

    public class MonitoredInfoClassDate
    {
        private DateTime? _date;
        private bool _changed = false;
        /// <summary>
        /// Records whether a date is present. Both Load and DateTime set it from the incoming
        /// value's null-ness, but the Isset setter can override it on its own without touching the
        /// date or Changed.
        /// </summary>
        private bool _isset = false;


        public DateTime? Load 
        { 
            set 
            { 
                if (value == null)
                {
                    _isset = false;
                }
                else
                {
                    _isset = true;
                }               
                _date = value;
            } 
        } 
        public DateTime? DateTime
        {
            get
            {
                return _date;
            }
            set
            {
                if (value == null)
                {
                    _isset = false;
                }
                else
                {
                    _isset = true;
                }                
                _date = value;
                _changed = true;
            }
        }
        public bool Isset
        {
            get
            {
                return _isset;
            }
            set
            {
                _isset = value;
            }
        }
        public bool Changed		{get{return _changed;}}		
    }

    public class MonitoredInfoClassImage
    {
        private Image _image;
        private bool _changed = false;
        public Image Load {set {_image = value;}} 
        public Image Image
        {
            get
            {
                return _image;
            }
            set 
            {
                _image = value;
                _changed = true;
            }
        }
        public bool Changed		{get{return _changed;}}		
    }

    public class MonitoredInfoClassInteger
    {
        /// <summary>
        /// Starts at -1 rather than null, so an object that was never loaded reports -1.
        /// </summary>
        private int? _id = -1;
        private bool _changed = false;
        public int? Load {set {_id = value;}} 
        public int? Id
        {
            get
            {
                return _id;
            }
            set 
            {
                _id = value;
                _changed = true;
            }
        }
        public bool Changed		{get{return _changed;}}		
    }

    public class MonitoredInfoClassString
    {
        /// <summary>
        /// Starts as an empty string, but Load or Text can still set it to null.
        /// </summary>
        private string _text = "";
        private bool _changed = false;
        public string Load {set {_text = value;}} 
        public string Text
        {
            get
            {
                return _text;
            }
            set 
            {
                _text = value;
                _changed = true;
            }
        }
        public bool Changed		{get{return _changed;}}		
    }
}
