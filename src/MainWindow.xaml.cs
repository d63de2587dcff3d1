/*
 * Implements a desktop calculator window in which every button label and keystroke is reduced to a
 * short text token and routed through ClickSwitch. ClickSwitch updates the display (tb1), a
 * running history line (tb2) and a set of flags that record what kind of input came last. Operands
 * are kept as display text in _firstnum and _lastnum, and Calculate writes each result back into
 * both the display and _firstnum, so chained operators accumulate from left to right. CheckLenght
 * runs after most inputs to size the font, mark non-numeric display text as an error and reformat
 * exponents. While _error is set, only C and CE get through. OnLoaded hooks the window procedure
 * so that glass is reapplied when desktop composition changes.
 */
#pragma warning disable 1591

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AeroCalc
{
    /// <summary>
    /// Aero Calculator is a Windows Calculator clone made in WPF C#;
    /// </summary>
    public partial class MainWindow
    {
        #region Variables
        /// <summary>
        /// Holder for three string properties, with no logic of its own.
        /// </summary>
        public class Var
        {
            public string Nimi { get; set; }
            public string Väärtus { get; set; }
            public string Värv { get; set; }
        }
        private string _prevoper = "";
        /// <summary>
        /// Latest binary operator pressed. It is also searched for in tb2 to find where the last
        /// operand of the history starts.
        /// </summary>
        private string _oper = "";
        /// <summary>
        /// Operator that Calculate actually applies. An operator press sets it from _prevoper, and
        /// "=" sets it from _oper.
        /// </summary>
        private string _operant = "";
        /// <summary>
        /// Memory value as text. "0" means the memory is clear and the tb3 indicator is empty.
        /// </summary>
        private string _memory = "0";
        /// <summary>
        /// Left operand as display text, with "" meaning not entered yet. Calculate overwrites it
        /// with each result.
        /// </summary>
        private string _firstnum = "";
        /// <summary>
        /// Right operand. It survives "=", so pressing "=" again reapplies it: "2 + 3 =" shows 5,
        /// and another "=" shows 8.
        /// </summary>
        private string _lastnum = "";
        private double _result;
        /// <summary>
        /// Set while digits are being typed. OnBackClick refuses to edit the display unless this
        /// flag is true.
        /// </summary>
        private bool _numclicked = false;
        /// <summary>
        /// These flags record what the last token was. OnNumClick reads them to decide whether a
        /// digit starts a fresh number or is appended.
        /// </summary>
        private bool _operclicked = false;
        /// <summary>
        /// True from the first operator press until "=" or a clear. It decides whether new input
        /// fills _firstnum or _lastnum.
        /// </summary>
        private bool _operactive = false;
        private bool _calcuclicked = false;
        /// <summary>
        /// Set by a divide by zero or by non-numeric display text. ClickSwitch and Memory then beep
        /// and ignore input until C or CE.
        /// </summary>
        private bool _error = false;
        private bool _percentclicked = false;
        private bool _reciclicked = false;
        private bool _sqrtclicked = false;
        private bool _negateclicked = false;
        private bool _memclicked = false;
        /// <summary>
        /// Set by the Backspace KeyDown handler. The next text-input event is then skipped once, so
        /// that the same key press does not reach ClickSwitch a second time.
        /// </summary>
        private bool _backclicked = false;
        /// <summary>
        /// Windows message that is sent when desktop composition is switched on or off. WndProc
        /// watches for it.
        /// </summary>
        private const int WM_DWMCOMPOSITIONCHANGED = 798;
        #endregion

        #region MainWindow Initialization and Evergreen Code
        // Constructor
        public MainWindow()
        {
            InitializeComponent();

            // The window can be dragged by pressing the left button anywhere that a control does
            // not handle the press itself.
            MouseLeftButtonDown += (sender, e) => { DragMove(); };
        }
        #region Glass_Initialize
        // Check if Aero is active
        [System.Runtime.InteropServices.DllImport("dwmapi.dll", PreserveSig = false)]
        static extern bool DwmIsCompositionEnabled();

        /// <summary>
        /// Hook on the window procedure. When composition comes back on, it extends glass again
        /// with the same margins that OnLoaded uses and makes the background transparent so the
        /// glass shows. When composition goes off, it falls back to a white background.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DWMCOMPOSITIONCHANGED)
            {
                if (DwmIsCompositionEnabled())
                {
                    GlassHelper.ExtendGlass(this, -1, -1, -1, -1);
                    this.Background = Brushes.Transparent;
                    handled = true;
                }
                else
                {
                    this.Background = Brushes.White;
                }
            }
            // Returning zero with handled left false lets the message go on to default processing.
            return IntPtr.Zero;
        }
        /// <summary>
        /// The window handle only exists once the window is loaded, so the hook is attached here
        /// rather than in the constructor. Any exception from ExtendGlass leaves a white background
        /// instead.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            IntPtr mainWindowPtr = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            System.Windows.Interop.HwndSource mainWindowSrc = System.Windows.Interop.HwndSource.FromHwnd(mainWindowPtr);
            mainWindowSrc.AddHook(WndProc);
            try
            {
                GlassHelper.ExtendGlass(this, -1, -1, -1, -1);
            }
            catch
            {
                this.Background = Brushes.White;
            }
        }
        #endregion

        #region Button_And_Key_Click_Methods
        // Buttons click methods
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            // Buttons carry a TextBlock whose text is the token. Clicks on anything else are
            // ignored.
            Button btn = sender as Button;
            if (btn == null) return;
            TextBlock txt = btn.Content as TextBlock;
            if (txt == null) return;

            string content = txt.Text;
            // Two labels are remapped so that they reach the same switch cases as keyboard input:
            // "1/x" becomes "r", and the glyph label becomes "B".
            if (content == "1/x") content = "r";
            if (content == "\uF013") content = "B";

            ClickSwitch(content);
            CheckLenght();
        }

        // Keyboard click methods

        private void KeyClick(object sender, KeyEventArgs e)
        {
            // KeyDown covers keys that produce no text: Escape clears everything, Delete maps to
            // CE, Backspace to B, Enter to "=" and F9 to "±".
            switch (e.Key)
            {
                case Key.Escape:
                    OnClearClick("C");
                    CheckLenght();
                    break;
                case Key.Delete:
                    ClickSwitch("CE");
                    CheckLenght();
                    break;
                case Key.Back:
                    ClickSwitch("B");
                    CheckLenght();
                    // Set after ClickSwitch has run, so that only the text event that follows is
                    // suppressed.
                    _backclicked = true;
                    break;
                case Key.Return:
                    ClickSwitch("=");
                    CheckLenght();
                    break;
                case Key.F9:
                    ClickSwitch("±");
                    CheckLenght();
                    break;
            }
            // Modifiers are compared for equality, so Ctrl only matches with no other modifier
            // held. These shortcuts call Memory directly, which means _memclicked is not set and
            // CheckLenght does not run.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Q)
                Memory("M-");
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.P)
                Memory("M+");
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.M)
                Memory("MS");
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.R)
                Memory("MR");
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.L)
                Memory("MC");
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.C)
                Clipboard.SetData(DataFormats.Text, tb1.Text);
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V)
                OnPaste();
        }
        /// <summary>
        /// Text input from typed characters such as digits, operators and "." is passed on as
        /// tokens. _backclicked is cleared after every event, whether or not the text was used.
        /// </summary>
        private void KeyClick(object sender, TextCompositionEventArgs e)
        {
            if (!_backclicked)
            {
                ClickSwitch(e.Text);
                CheckLenght();
            }
            _backclicked = false;
        }


        #endregion
        #endregion
        #region Main_Calculation_Methods
        // Click events handler
        private void ClickSwitch(string s)
        {
            // After an error, every token except C and CE is swallowed with a beep.
            if (_error)
            {
                if (s != "C" && s != "CE") { System.Media.SystemSounds.Beep.Play(); return; }
            }
            // "." and "," both enter the decimal separator. A second separator in the same number
            // beeps and is dropped.
            if (s == ".") s = ",";
            if (s == "," && tb1.Text.Contains(","))
            {
                System.Media.SystemSounds.Beep.Play();
            }
            else
            {
                // A one-character digit or comma token is appended once through OnNumClick. Any
                // other token except B clears _numclicked, so backspace only edits a number that
                // is being typed.
                foreach (char c in s)
                {
                    if (c >= '0' && c <= '9' || c == ',')
                    {
                        OnNumClick(s);
                        _numclicked = true;
                        _operclicked = _calcuclicked = _reciclicked = _percentclicked = _sqrtclicked = false;
                    }
                    else if (s != "B")
                    {
                        _numclicked = false;
                        break;
                    }
                }

                // Binary operators and "=" are handled together. Both first turn "-0," into "0,"
                // and then strip any trailing comma through KontrolliKoma.
                if (s == "+" || s == "-" || s == "/" || s == "*" || (s == "=" && s != "M+" && s != "M-"))
                {
                    if (tb1.Text == "-0,") tb1.Text = _firstnum = "0,";
                    KontrolliKoma();
                    if (s == "=")
                    {
                        tb2.Text = "";
                        // With no right operand, or with an operator as the last key, the display
                        // itself becomes the right operand, so "5 + =" gives 10.
                        if (_lastnum == "" || _operclicked) _lastnum = tb1.Text;
                        _operant = _oper;
                        if (_operant != "" && !_error && _firstnum != "" && _lastnum != "") Calculate();
                        _calcuclicked = true;
                        _operactive = _operclicked = false;
                    }
                    else
                    {
                        if (_operactive) _prevoper = _oper;
                        _oper = s;
                        _operant = _prevoper;
                        if (_calcuclicked) _lastnum = tb1.Text;
                        // With no first operand yet, the display becomes the first operand.
                        if (_firstnum == "") _firstnum = tb1.Text;
                        // The history gains its entries here. The first operator writes "display
                        // op". After a function the operand is already in the history, so only the
                        // operator is added. Otherwise the operand and the operator are both
                        // added, for example "2 +" becomes "2 + 3 *".
                        if (tb2.Text == "0") tb2.Text = "";
                        if (!_operclicked)
                        {
                            if (tb2.Text == "") tb2.Text = tb1.Text + " " + _oper;
                            else if (_reciclicked || _sqrtclicked || _percentclicked || _negateclicked) tb2.Text = tb2.Text + " " + _oper;
                            else tb2.Text = tb2.Text + " " + tb1.Text + " " + _oper;
                        }
                        else if (tb2.Text.Length > 2)
                        {
                            // Pressing a second operator in a row replaces the last character, so
                            // "2 +" becomes "2 -". After a percent or a closing ")", the operator
                            // is appended instead.
                            if (_percentclicked || tb2.Text.EndsWith(")")) tb2.Text = tb2.Text + " " + _oper;
                            else
                            {
                                tb2.Text = tb2.Text.Remove(tb2.Text.Length - 1, 1);
                                tb2.Text = tb2.Text + _oper;
                            }
                        }
                        // A percent or reciprocal entered before any right operand makes the
                        // display the right operand.
                        if (_lastnum == "" && (_percentclicked || _reciclicked)) _lastnum = tb1.Text;
                        // The calculation runs only when an earlier operator is pending and a
                        // fresh right operand was entered. Repeated operator presses do not
                        // recompute.
                        if (_operant != "" && !_error && _firstnum != "" && _lastnum != "" && _operactive && !_operclicked) Calculate();
                        _calcuclicked = false;
                        _operactive = true;
                        _operclicked = true;
                    }
                    // Function and negate flags last only until the next operator or "=".
                    _numclicked = _sqrtclicked = _percentclicked = _reciclicked = _negateclicked = false;
                }

                switch (s)
                {
                    case "C":
                        OnClearClick(s);
                        break;
                    case "CE":
                        OnClearClick(s);
                        break;
                    case "B":
                        // Backspace on a display of "0" does nothing.
                        if (tb1.Text != "0")
                        {
                            OnBackClick();
                            break;
                        }
                        break;
                    case "±":
                        // ± on "0" returns at once, which also skips the memory and flag handling
                        // at the end of the method.
                        if (tb1.Text != "0")
                        {
                            // Negation is written to the history only when the display holds a
                            // result or a function output, not a number being typed. After "="
                            // shows 5, the history reads " negate(5)".
                            if (tb1.Text != "0," && tb1.Text != "-0," && (_operclicked || _calcuclicked || _sqrtclicked || _percentclicked || _reciclicked || tb2.Text.Contains("negate"))) TextBlock2Text("negate");
                            if (tb1.Text.StartsWith("-")) tb1.Text = tb1.Text.Remove(0, 1);
                            else tb1.Text = "-" + tb1.Text;
                            _negateclicked = true;
                            _operclicked = _percentclicked = _sqrtclicked = _reciclicked = false;
                            // An empty token appends nothing but copies the negated display into
                            // the current operand and tidies the history.
                            OnNumClick("");
                            break;
                        }
                        return;
                    // The "√" button and the "@" key both take the square root. The history is
                    // written before the value changes, so it shows "sqrt(9)" while the display
                    // becomes 3.
                    case "√":
                    case "@":
                        KontrolliKoma();
                        TextBlock2Text("sqrt");
                        // A negative operand gives NaN rather than an exception. CheckLenght then
                        // treats the "NaN" text as an error.
                        try { tb1.Text = Math.Sqrt(Convert.ToDouble(tb1.Text)).ToString("R"); }
                        catch (Exception ex)
                        {
                            System.Media.SystemSounds.Beep.Play();
                            MessageBox.Show("Error Report: " + ex.Message);
                        }
                        // The function's result stands for the operand it replaced on the display.
                        if (!_operactive) _firstnum = tb1.Text;
                        else _lastnum = tb1.Text;
                        _sqrtclicked = true;
                        _negateclicked = _calcuclicked = _operclicked = _numclicked = _percentclicked = _reciclicked = false;
                        break;
                    case "r":
                        KontrolliKoma();
                        TextBlock2Text("reciproc");
                        // Only the literal text "0" is caught here. A display such as "0,0" gives
                        // Infinity, which CheckLenght then flags as an error.
                        if (tb1.Text == "0")
                        {
                            System.Media.SystemSounds.Beep.Play();
                            tb1.Text = "Cannot divide by zero!";
                            _error = true;
                            return;
                        }
                        try { tb1.Text = (1.0 / Convert.ToDouble(tb1.Text)).ToString("R"); }
                        catch (Exception ex)
                        {
                            System.Media.SystemSounds.Beep.Play();
                            MessageBox.Show("Error Report: " + ex.Message);
                        }
                        if (!_operactive) _firstnum = tb1.Text;
                        else _lastnum = tb1.Text;
                        _reciclicked = true;
                        _negateclicked = _calcuclicked = _operclicked = _numclicked = _percentclicked = _sqrtclicked = false;
                        break;
                    case "%":
                        // With an operator pending, the display becomes that percentage of the
                        // first operand: a first operand of 200 and a display of 5 give 10. With
                        // no operator, the display, history and first operand are all reset to
                        // "0".
                        if (_oper != "")
                        {
                            KontrolliKoma();
                            try { tb1.Text = (Convert.ToDouble(_firstnum) * Convert.ToDouble(tb1.Text) / 100).ToString(); }
                            catch (Exception ex)
                            {
                                System.Media.SystemSounds.Beep.Play();
                                MessageBox.Show("Error Report: " + ex.Message);
                            }
                            if (!_operactive) _firstnum = tb1.Text;
                            else _lastnum = tb1.Text;
                            // A repeated percent or function replaces the last operand in the
                            // history after the operator instead of appending another one.
                            if (_percentclicked || _reciclicked || _sqrtclicked) { tb2.Text = tb2.Text.Remove(tb2.Text.LastIndexOf(_oper) + 1); tb2.Text = tb2.Text.Insert(tb2.Text.LastIndexOf(_oper) + 1, " " + tb1.Text); }
                            else tb2.Text = tb2.Text + " " + tb1.Text;
                            _percentclicked = true;
                            _negateclicked = _calcuclicked = _operclicked = _numclicked = _reciclicked = _sqrtclicked = false;
                        }
                        else
                        {
                            tb1.Text = tb2.Text = _firstnum = "0";
                        }
                        break;
                }

                // MS, M+, M-, MR and MC all contain "M". _memclicked makes the next digit start a
                // new number.
                if (s.Contains("M"))
                {
                    Memory(s);
                    _memclicked = true;
                }
                else
                {
                    _memclicked = false;
                }
                // Each of these function flags stays set only until the next token that is not the
                // same function.
                if (s != "±") _negateclicked = false;
                if (s != "√" && s != "@") _sqrtclicked = false;
                if (s != "%") _percentclicked = false;
            }
        }

        // Put Numbers to the textblock when clicked
        private void OnNumClick(string s)
        {
            // A digit typed after "=" starts a new calculation, so the old result no longer serves
            // as the first operand.
            if (_calcuclicked) _firstnum = "";
            if (tb2.Text == "0") tb2.Text = "";
            // The display is replaced rather than extended when it shows "0" or when the last
            // input was an operator, a result, a function or a memory action. A leading comma
            // becomes "0,". An empty token never replaces the display.
            if ((s != "") && (tb1.Text == "0" || _calcuclicked || _operclicked || _percentclicked || _sqrtclicked || _reciclicked || _memclicked))
            {
                tb1.Text = (s == ",") ? "0," : s;
            }
            else
            {
                tb1.Text = tb1.Text + s;
            }
            // The display is mirrored into whichever operand is being entered.
            if (!_operactive) _firstnum = tb1.Text;
            else _lastnum = tb1.Text;
            // Typing after a function removes the function text that follows the last operator, so
            // "2 + sqrt(9)" goes back to "2 +".
            if ((_percentclicked || _sqrtclicked || _reciclicked) && _oper != "" && _operactive) tb2.Text = tb2.Text.Remove(tb2.Text.LastIndexOf(_oper) + 1);
            // With no operator and no negation pending, the history is cleared.
            if (_oper == "" && !_negateclicked) tb2.Text = "";
        }

        // Calculations
        private void Calculate()
        {
            try
            {
                switch (_operant)
                {
                    case "+":
                        _result = Convert.ToDouble(_firstnum) + Convert.ToDouble(_lastnum);
                        break;
                    case "-":
                        _result = Convert.ToDouble(_firstnum) - Convert.ToDouble(_lastnum);
                        break;
                    case "/":
                        // The check is on the divisor's text, so only a literal "0" divisor is
                        // stopped before dividing.
                        if (_lastnum == "0")
                        {
                            System.Media.SystemSounds.Beep.Play();
                            tb1.Text = "Cannot divide by zero!";
                            _error = true;
                            return;
                        }
                        _result = Convert.ToDouble(_firstnum) / Convert.ToDouble(_lastnum);
                        break;
                    case "*":
                        _result = Convert.ToDouble(_firstnum) * Convert.ToDouble(_lastnum);
                        break;
                }
            }
            catch
            {
                System.Media.SystemSounds.Beep.Play();
                MessageBox.Show("Calculation Error Report: Firstnumber = " + _firstnum + "  Lastnumber = " + _lastnum);
                _error = true;
            }
            // The result becomes both the display and the left operand of the next step.
            tb1.Text = _firstnum = _result.ToString();
        }

        // Backspace - Remove last character.
        private void OnBackClick()
        {
            // Backspace works only while a number is being typed and no error is shown. In every
            // other case it beeps.
            if (_numclicked == false || _error)
            {
                System.Media.SystemSounds.Beep.Play();
            }
            else
            {
                if (tb1.Text.Length > 1)
                {
                    // Removing the digit from a two-character negative such as "-5" gives "0"
                    // rather than a bare "-".
                    if (tb1.Text.Contains("-") && tb1.Text.Length == 2)
                    {
                        tb1.Text = "0";
                    }
                    else
                    {
                        tb1.Text = tb1.Text.Remove(tb1.Text.Length - 1, 1);
                    }
                }
                else
                {
                    tb1.Text = "0";
                }
                // The edited display is copied back into the operand that is currently being
                // entered.
                if (_operactive) _lastnum = tb1.Text;
                else _firstnum = tb1.Text;
            }
        }
        // Clear Entry and Clear
        private void OnClearClick(string s)
        {
            // C resets the display, history, operands, operators and flags. The memory is left as
            // it is.
            if (s == "C")
            {
                tb1.Text = "0"; tb2.Text = _oper = _prevoper = _lastnum = _firstnum = "";
                _numclicked = _operclicked = _operactive = _calcuclicked = _sqrtclicked = _percentclicked = _reciclicked = _negateclicked = _error = false;

            }
            else
            {
                // After an error, a result or a function, CE acts like C. Otherwise it clears only
                // the current entry and the right operand, keeping the first operand and the
                // pending operator.
                if (_error || _calcuclicked || _reciclicked || _sqrtclicked) { tb2.Text = _oper = _prevoper = _lastnum = _firstnum = ""; _numclicked = _operclicked = _operactive = _calcuclicked = _sqrtclicked = _percentclicked = _reciclicked = _negateclicked = _error = false; }
                // After a percent, the percentage value after the last operator is also removed
                // from the history.
                if (_percentclicked && _oper != "") { tb2.Text = tb2.Text.Remove(tb2.Text.LastIndexOf(_oper) + 1); _percentclicked = false; }
                _numclicked = false;
                tb1.Text = "0";
                _lastnum = "";
            }
        }
        // Make the steps in textblock2 of calculator "human readable"
        private void TextBlock2Text(string s)
        {
            // Wraps the display in "sqrt(…)", "reciproc(…)" or "negate(…)" in the history. If the
            // previous token was a function and no operator is active, the existing text is nested
            // instead: " sqrt(9)" followed by reciproc becomes " reciproc(sqrt(9))".
            try
            {
                // After a percent, the percentage after the last operator is removed before a
                // function is recorded.
                if (_percentclicked && (tb2.Text.Contains("+") || tb2.Text.Contains("-") || tb2.Text.Contains("/") || tb2.Text.Contains("*"))) tb2.Text = tb2.Text.Remove(tb2.Text.LastIndexOf(_oper) + 1);
                if (_sqrtclicked && !_operactive && tb2.Text.Contains("sqrt"))
                {
                    tb2.Text = tb2.Text.Insert(tb2.Text.IndexOf("sqrt"), s + "(");
                    tb2.Text = tb2.Text.Insert(tb2.Text.IndexOf(')'), ")");
                }
                if (_reciclicked && !_operactive && tb2.Text.Contains("reciproc"))
                {
                    tb2.Text = tb2.Text.Insert(tb2.Text.IndexOf("reciproc"), s + "(");
                    tb2.Text = tb2.Text.Insert(tb2.Text.IndexOf(')'), ")");
                }
                if (_negateclicked && !_operactive && tb2.Text.Contains("negate"))
                {
                    tb2.Text = tb2.Text.Insert(tb2.Text.IndexOf("negate"), s + "(");
                    tb2.Text = tb2.Text.Insert(tb2.Text.IndexOf(')'), ")");
                }
                switch (s)
                {
                    case "reciproc":
                        if (tb2.Text == "" || tb2.Text == "0") tb2.Text = " reciproc(" + tb1.Text + ")";
                        // Right after an operator or a percent, a new call is appended, so "2 +"
                        // becomes "2 + reciproc(4)".
                        if (_percentclicked || _operclicked || (tb2.Text.EndsWith(_oper) && _operactive)) tb2.Text = tb2.Text + " reciproc(" + tb1.Text + ")";
                        if (_operactive && (_reciclicked || _sqrtclicked || _negateclicked))
                        {
                            // With an operator active and a function just applied, the call after
                            // the operator is wrapped again. "+2" skips the operator and its
                            // space: "2 + sqrt(9)" becomes "2 + reciproc(sqrt(9))".
                            tb2.Text = tb2.Text.Insert(tb2.Text.LastIndexOf(_oper) + 2, s + "(");
                            tb2.Text = tb2.Text.Insert(tb2.Text.LastIndexOf(')'), ")");
                        }
                        break;
                    case "sqrt":
                        if (tb2.Text == "") tb2.Text = " sqrt(" + tb1.Text + ")";
                        if (_percentclicked || _operclicked || (tb2.Text.EndsWith(_oper) && _operactive)) tb2.Text = tb2.Text + " sqrt(" + tb1.Text + ")";
                        if (_operactive && (_reciclicked || _sqrtclicked || _negateclicked))
                        {
                            tb2.Text = tb2.Text.Insert(tb2.Text.LastIndexOf(_oper) + 2, s + "(");
                            tb2.Text = tb2.Text.Insert(tb2.Text.LastIndexOf(')'), ")");
                        }
                        break;
                    case "negate":
                        if (tb2.Text == "") tb2.Text = " negate(" + tb1.Text + ")";
                        if (_percentclicked || _operclicked || (tb2.Text.EndsWith(_oper) && _operactive)) tb2.Text = tb2.Text + " negate(" + tb1.Text + ")";
                        if (_operactive && (_reciclicked || _sqrtclicked || _negateclicked))
                        {
                            tb2.Text = tb2.Text.Insert(tb2.Text.LastIndexOf(_oper) + 2, s + "(");
                            tb2.Text = tb2.Text.Insert(tb2.Text.LastIndexOf(')'), ")");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception while the history is being edited beeps and shows its message, and
                // the history keeps whatever it held at that point.
                System.Media.SystemSounds.Beep.Play();
                MessageBox.Show("Error Report: " + ex.Message);
            }
        }
        // Methods for the Memory Buttons and Keyboard Shortcuts.
        private void Memory(string s)
        {
            // No memory action runs while an error is shown.
            if (_error)
            {
                System.Media.SystemSounds.Beep.Play();
                return;
            }
            switch (s)
            {
                // MS stores the display text. The indicator shows "M: value", or stays empty when
                // the value is "0".
                case "MS":
                    _memory = tb1.Text;
                    if (_memory == "0")
                        tb3.Text = "";
                    else
                        tb3.Text = "M: " + _memory;
                    break;
                case "M+":
                    if (_memory != "" && tb1.Text != "")
                    {
                        try { _memory = (Convert.ToDouble(_memory) + Convert.ToDouble(tb1.Text)).ToString(); }
                        catch
                        {
                            System.Media.SystemSounds.Beep.Play();
                            MessageBox.Show("Error Report: _memory = " + _memory + "tb1.Text = " + tb1.Text);
                        }
                    }

                    if (_memory == "0") tb3.Text = "";
                    else
                    {
                        // An empty indicator means the memory counted as clear, so the display
                        // value itself is stored instead of the sum.
                        if (tb3.Text == "") _memory = tb1.Text;
                        tb3.Text = "M: " + _memory;
                    }
                    break;
                case "M-":
                    if (_memory != "" && tb1.Text != "")
                    {
                        try { _memory = (Convert.ToDouble(_memory) - Convert.ToDouble(tb1.Text)).ToString(); }
                        catch
                        {
                            System.Media.SystemSounds.Beep.Play();
                            MessageBox.Show("Error Report: _memory = " + _memory + "tb.1.Text = " + tb1.Text);
                        }
                    }

                    // A subtraction that reaches "0" hides the indicator: memory 5 minus display
                    // 5.
                    if (_memory == "0") tb3.Text = "";
                    else
                    {
                        tb3.Text = "M: " + _memory;
                    }
                    break;
                case "MR":
                    // MR puts the memory in the display and fills the first operand if no operator
                    // is pending. The right operand is always set to the memory. _numclicked lets
                    // backspace edit the recalled value.
                    if (_memory.Length > 0)
                    {
                        tb1.Text = _memory;
                        if (!_operactive) _firstnum = _memory;
                    }
                    _lastnum = _memory;
                    _numclicked = true;
                    break;
                // MC clears the indicator and sets the memory back to its clear value "0".
                case "MC":
                    tb3.Text = "";
                    _memory = "0";
                    break;
            }
        }
        /// <summary>
        /// Strips a trailing comma from the display and from both operands, so "5," becomes "5"
        /// before it is parsed or written to the history.
        /// </summary>
        private void KontrolliKoma()
        {
            if (tb1.Text.EndsWith(",")) tb1.Text = tb1.Text.Remove(tb1.Text.Length - 1, 1);
            if (_firstnum.EndsWith(",")) _firstnum = _firstnum.Remove(_firstnum.Length - 1, 1);
            if (_lastnum.EndsWith(",")) _lastnum = _lastnum.Remove(_lastnum.Length - 1, 1);
        }
        #endregion
        #region Menu_And_Display_Methods

        // Methods to disable an enable the copy paste button in menu
        #region CopyPaste
        private void Copy(object sender, RoutedEventArgs e)
        {
            Clipboard.SetData(DataFormats.Text, tb1.Text);
        }

        private void Paste(object sender, RoutedEventArgs e)
        {
            OnPaste();
        }

        private void OnPaste()
        {
            if (!Clipboard.ContainsText())
                return;
            var value = Clipboard.GetText();

            var sb = new System.Text.StringBuilder();
            int dot = 0;
            foreach (var ch in value)
            {

                // Only digits and commas are kept from pasted text; signs, dots and spaces are
                // dropped. Extra commas after the first are removed before parsing: "1,2,3"
                // becomes "1,23", with a beep. Commas with no digit paste nothing.
                if ((ch >= '0' && ch <= '9') || ch == ',')
                {
                    sb.Append(ch);
                    if (ch == ',') dot++;
                }
            }
            if (dot > 1) System.Media.SystemSounds.Beep.Play();
            string str = sb.ToString();
            // Text made only of commas is treated as empty and leaves the display unchanged.
            if (str.Replace(",", "") == "") str = "";
            if (str.Contains(","))
                tb1.Text = double.Parse(str.Remove(str.IndexOf(",") + 1) + str.Substring(str.IndexOf(",") + 1).Replace(",", "")).ToString();
            else if (str != "")
                tb1.Text = double.Parse(str).ToString();
            // Unlike typing, the target operand here is chosen by whether _firstnum is empty
            // rather than by _operactive.
            if (_firstnum == "") _firstnum = tb1.Text;
            else _lastnum = tb1.Text;
            // These two steps tidy the history in the same way as the end of OnNumClick.
            if ((_percentclicked || _sqrtclicked || _reciclicked) && _oper != "" && _operactive) tb2.Text = tb2.Text.Remove(tb2.Text.LastIndexOf(_oper) + 1);
            if (_oper == "" && !_negateclicked) tb2.Text = "";
        }

        private void MenuItemPasteLoaded(object sender, RoutedEventArgs e)
        {
            // Paste is enabled only while the clipboard holds text, and the check is made each
            // time the menu item loads.
            MenuItemPaste.IsEnabled = Clipboard.ContainsText();
        }
        #endregion
        #region GlassyMenuItems
        private void OpenAboutDialog(object sender, RoutedEventArgs e)
        {
            // The About dialog is modal and owned by this window.
            var about = new About { Owner = this };
            about.ShowDialog();
        }
        private void OpenCalc(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts the system calculator by name. Any failure shows a message instead.
                System.Diagnostics.Process.Start("calc");
            }
            catch
            {
                MessageBox.Show("Hmm, for some reason didn't find Windows Calculator");
            }
        }
        #endregion
        // Check if the OS is Vista or higher.
        private void GridInitialized(object sender, EventArgs e)
        {
            // A major version below 6 means an OS older than Windows Vista, and the window then
            // closes.
            if (System.Environment.OSVersion.Version.Major < 6)
            {
                MessageBox.Show("Sorry, this application is only for Windows Vista or above");
                Close();
            }
        }

        // Check if formatting rectangle is required
        private void CheckLenght()
        {
            // Display font size by length: up to 13 characters use 24, 14 to 16 use 20, and 17 or
            // more use 16.
            if (tb1.Text.Length > 13 && tb1.Text.Length <= 16) tb1.FontSize = 20;
            else if (tb1.Text.Length > 16) tb1.FontSize = 16;
            else tb1.FontSize = 24;
            // tb4 shows a marker once the history grows past 25 characters.
            tb4.Text = (tb2.Text.Length > 25) ? " «" : "";
            double d;
            // A display that is not a finite number, such as NaN, Infinity or a message, is
            // treated as an error text. It gets a small font and blocks further input until C or CE.
            bool isNumeric = double.TryParse(tb1.Text, out d) && !double.IsNaN(d) && !double.IsInfinity(d);
            if (!isNumeric)
            {
                tb1.FontSize = 12;
                System.Media.SystemSounds.Beep.Play();
                _error = true;
            }

            // Exponent notation is rewritten by re-parsing the mantissa and the exponent digits
            // separately. "1E-08" becomes "1e-8": the "E-" is lowercased and the leading zero is
            // dropped.
            if (!tb1.Text.Contains("E")) return;
            string front = tb1.Text.Remove(tb1.Text.IndexOf("E"));
            string back = tb1.Text.Substring(tb1.Text.IndexOf("E") + 2);
            string cut = tb1.Text.Remove(tb1.Text.IndexOf("E") + 2);
            string realE = cut.Substring(cut.IndexOf("E")).ToLower();
            string c = double.Parse(front).ToString();
            string r = double.Parse(back).ToString();
            tb1.Text = c + realE + r;

        }
        #endregion
    }
}
