/*
 * Provides an on-screen tweaking panel. Starting from one object it walks instance fields
 * recursively through reflection and draws one text line per struct, enum or string field and per
 * scalar or vector shader parameter. Keyboard keys edit the highlighted line in place. All state
 * is static and shared across calls: a selection index counted in drawing order, a step size
 * derived from the selected value, and a stack of objects on the current walk path. Each call of
 * the public ParseFields draws and edits, then calls UpdateInput, which moves the selection or
 * rescales the step for the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using EvolvA;

using Evolution.EvInput;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Evolution.EvHelpers {
    class EvReflectionHelper {

        /// <summary>
        /// Index into the flattened line order counted by a_field_count; the highlighted line is
        /// the one whose running count equals it.
        /// </summary>
        static int m_current_selection;
        /// <summary>
        /// Set when the selection moves; ComputeCurrentStep recomputes the step only while it is
        /// set and then clears it, so the step stays fixed while the same line is edited.
        /// </summary>
        static bool m_current_selection_has_changed;
        /// <summary>
        /// Amount added or subtracted per key release; Multiply and Divide in UpdateInput also
        /// scale it tenfold.
        /// </summary>
        static float m_step_value;
        static float m_font_size;
        /// <summary>
        /// Index 0 is the normal line colour, index 1 marks the selected line.
        /// </summary>
        static Color[] color;
        /// <summary>
        /// When false the panel is neither drawn nor walked, but UpdateInput still runs so Decimal
        /// can turn it back on.
        /// </summary>
        static bool m_parse_settings;
        /// <summary>
        /// Objects on the current path of the recursive walk.
        /// </summary>
        static List<object> m_visited;

        static EvReflectionHelper() {
            m_visited = new List<object>();
            m_current_selection = 0;
            m_current_selection_has_changed = true;
            m_step_value = 0.1f;
            m_font_size = .5f;
            color = new Color[2];
            m_parse_settings = true;

            color[0] = Color.White;
            color[1] = Color.Red;
        }

        /// <summary>
        /// Picks a step one order of magnitude below the value's leading digit. 250 is divided to
        /// 25, 2.5, 0.25 (e = 3), giving 10^2 / 10 = 10, and 5 gives 10^0 / 10 = 0.1. Values up to
        /// 1 are scaled up instead: 0.03 becomes 0.3 then 3 (e = 2), giving 0.01, and exactly 1
        /// gives 0.1. Zero falls back to 0.1, and the sign is ignored.
        /// </summary>
        static void ComputeCurrentStep(float a_value) {
            if (m_current_selection_has_changed == true) {
                m_current_selection_has_changed = false;
                if (a_value != 0) {
                    int e = 0;
                    float f = Math.Abs(a_value);
                    if (f > 1) {
                        while (f > 1) {
                            f /= 10f;
                            e++;
                        }
                        m_step_value = (float)Math.Pow(10, e - 1);
                        m_step_value /= 10f;
                    } else if (f <= 1) {
                        while (f <= 1) {
                            f *= 10f;
                            e++;
                        }
                        m_step_value = (float)Math.Pow(.1f, e);
                    }
                } else {
                    m_step_value = 0.1f;
                }
            }
        }

        /// <summary>
        /// Appends one line per listed member of an_object at a_position, advancing the position
        /// and the shared a_field_count so numbering continues across nested objects.
        /// </summary>
        private static void ParseFields(ref object an_object, ref Vector2 a_position, ref int a_field_count) {
            Type t = an_object.GetType();
            // DeclaredOnly limits the list to fields declared on the runtime type itself, so
            // fields inherited from base classes are not shown.
            FieldInfo[] fi = t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
                | BindingFlags.GetField | BindingFlags.SetField);


            // Only types whose direct base is Effect get their parameters listed; a plain Effect
            // instance or a deeper subclass does not.
            if (an_object.GetType().BaseType == typeof(Effect)) {
                Effect effect = an_object as Effect;
                if (effect != null) {
                    foreach (EffectParameter effect_parameter in effect.Parameters) {
                        // Int32 and Single parameters with one row, that is scalars and vectors,
                        // become a line with the name followed by each column value; matrices are
                        // skipped. UpdateCurrentFieldValue edits only Single parameters, so Int32
                        // ones are shown and counted but not changed.
                        if (effect_parameter.ParameterType == EffectParameterType.Single || effect_parameter.ParameterType == EffectParameterType.Int32) {
                            if (effect_parameter.RowCount == 1) {
                                string a_string = effect_parameter.Name;
                                if (effect_parameter.ParameterType == EffectParameterType.Int32) {
                                    int[] a_value = new int[effect_parameter.ColumnCount];
                                    a_value = effect_parameter.GetValueInt32Array(effect_parameter.ColumnCount);
                                    for (int i = 0; i < a_value.Length; i++) {
                                        a_string += " " + a_value[i];
                                    }
                                } else if (effect_parameter.ParameterType == EffectParameterType.Single) {
                                    float[] a_value = new float[effect_parameter.ColumnCount];
                                    a_value = effect_parameter.GetValueSingleArray(effect_parameter.ColumnCount);
                                    for (int i = 0; i < a_value.Length; i++) {
                                        a_string += " " + a_value[i];
                                    }
                                }

                                // The text was already built, so a change made by this call
                                // appears on the next call.
                                if (m_current_selection == a_field_count) {
                                    UpdateCurrentFieldValue(effect_parameter, null);
                                }
                                Evolution.FontManager.DrawString(a_string, a_position,
                                   color[a_field_count != m_current_selection ? 0 : 1],  EvGraphics.EvFont.EvFontAlignment.TopLeft,
                                    1, m_font_size);
                                a_field_count++;
                                a_position.Y += Evolution.FontManager.SecondHeight * m_font_size;
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < fi.Length; i++) {
                string text = null;
                // Structs have ValueType as base and enums have Enum, so this branch takes
                // class-typed fields other than string and descends into their values.
                if (fi[i].FieldType.BaseType != typeof(System.ValueType) &&
                    fi[i].FieldType != typeof(string) && !fi[i].FieldType.IsEnum) {
                    // Null references and objects already on the current path are not walked.
                    object o = fi[i].GetValue(an_object);
                    // Pushing before and popping after the recursive call keeps the list equal to
                    // the path from the root, so an object reached again through a sibling field
                    // is walked and listed again.
                    if (o != null && !m_visited.Any(v => ReferenceEquals(v, o))) {
                        m_visited.Add(o);
                        ParseFields(ref o, ref a_position, ref a_field_count);
                        m_visited.RemoveAt(m_visited.Count - 1);
                    }
                }
                // Each struct field (Vector3, TimeSpan, numeric types), enum or string yields
                // exactly one line; struct values are shown through their ToString.
                if (fi[i].FieldType.BaseType == typeof(System.ValueType) || fi[i].FieldType.IsEnum
                    || fi[i].FieldType == typeof(string)) {
                    if (!fi[i].FieldType.IsEnum) {
                        text = string.Format("{0} : {1} ", fi[i].Name, fi[i].GetValue(an_object));
                    } else {
                        // Enum lines are labelled with the declaring type's name instead of the
                        // field's name.
                        text = string.Format("{0} : {1} ", fi[i].DeclaringType.Name
                            , fi[i].GetValue(an_object).ToString());
                    }

                    // The selected line is edited after its text has been formatted, so the drawn
                    // value lags the edit by one call.
                    if (m_current_selection == a_field_count) {
                        UpdateCurrentFieldValue(an_object, fi[i]);
                    }
                    Evolution.FontManager.DrawString(text, a_position,
                       color[a_field_count != m_current_selection ? 0 : 1], EvGraphics.EvFont.EvFontAlignment.TopLeft,
                        1, m_font_size);
                    a_position.Y += Evolution.FontManager.SecondHeight * m_font_size;
                    a_field_count++;
                }
            }
        }

        /// <summary>
        /// Draws the current step, then walks an_object from a fresh path stack whose root is the
        /// object itself. Input is read last, so selection and step changes take effect on the next
        /// call.
        /// </summary>
        public static void ParseFields(EvolvA.IEvReflectionable an_object, ref Vector2 a_position, string a_file_name) {
            if (m_parse_settings) {
                Evolution.FontManager.DrawString("Step is : " + m_step_value, a_position, color[0], EvGraphics.EvFont.EvFontAlignment.TopLeft, 1, m_font_size);
                a_position.Y += Evolution.FontManager.SecondHeight * m_font_size;
                int size = 0;
                object o = an_object;
                m_visited.Clear();
                m_visited.Add(o);
                ParseFields(ref o, ref a_position, ref size);
                // size ends as the number of lines drawn; clamping to size - 1 stops Down from
                // moving past the end, and with no lines the selection becomes -1 until Up lifts
                // it to 0.
                m_current_selection = (int)MathHelper.Min(size - 1, m_current_selection);
            }
            UpdateInput();
        }


        #region Update
        /// <summary>
        /// Dispatches on the field's declared type; fields of other types, such as string, double
        /// or other structs, are drawn but left unchanged. A null FieldInfo marks a shader
        /// parameter, edited only when it is Single with one to four columns.
        /// </summary>
        static void UpdateCurrentFieldValue(object an_object, FieldInfo a_field_info) {
            if (a_field_info != null) {
                if (a_field_info.FieldType == typeof(Vector3)) {
                    UpdateCurrentFieldVector3Value(an_object, a_field_info);
                }
                if (a_field_info.FieldType == typeof(float)) {
                    UpdateCurrentFieldFloatValue(an_object, a_field_info);
                }
                if (a_field_info.FieldType == typeof(int)) {
                    UpdateCurrentFieldIntValue(an_object, a_field_info);
                }
                if (a_field_info.FieldType == typeof(TimeSpan)) {
                    UpdateCurrentFieldTimeSpanValue(an_object, a_field_info);
                }
                if (a_field_info.FieldType == typeof(bool)) {
                    UpdateCurrentFieldBoolValue(an_object, a_field_info);
                }
                if (a_field_info.FieldType.IsEnum) {
                    UpdateCurrentFieldEnumValue(an_object, a_field_info);
                }
            } else if (an_object.GetType() == typeof(EffectParameter)) {
                EffectParameter effect_parameter = an_object as EffectParameter;
                if (effect_parameter.ParameterType == EffectParameterType.Single) {
                    if (effect_parameter.ColumnCount == 1) {
                        UpdateCurrentFieldEffectFloatValue(effect_parameter);
                    }
                    if (effect_parameter.ColumnCount == 2) {
                        UpdateCurrentFieldEffectVector2Value(effect_parameter);
                    }
                    if (effect_parameter.ColumnCount == 3) {
                        UpdateCurrentFieldEffectVector3Value(effect_parameter);
                    }
                    if (effect_parameter.ColumnCount == 4) {
                        UpdateCurrentFieldEffectVector4Value(effect_parameter);
                    }
                }
            }
        }

        private static void UpdateCurrentFieldEnumValue(object an_object, FieldInfo a_field_info) {
            // The unboxing cast needs an enum whose underlying type is int.
            int field_value = (int)a_field_info.GetValue(an_object);
            int field_value_old = field_value;
            if (EvKeyboard.IsJustPressed(Keys.NumPad7)) {
                field_value_old++;
            } else if (EvKeyboard.IsJustPressed(Keys.NumPad4)) {
                field_value_old--;
            }
            // A step is kept only when it lands on a defined value; with members 0, 1, 2, pressing
            // NumPad7 at 2 leaves 2, and gaps in the numbering also stop movement.
            if (Enum.IsDefined(a_field_info.FieldType, field_value_old)) {
                field_value = field_value_old;
            }
            a_field_info.SetValue(an_object, field_value);
        }

        private static void UpdateCurrentFieldBoolValue(object an_object, FieldInfo a_field_info) {
            bool field_value = (bool)a_field_info.GetValue(an_object);
            // Enum and bool edits react to key presses while numeric ones react to releases;
            // either NumPad7 or NumPad4 flips the bool.
            if (EvKeyboard.IsJustPressed(Keys.NumPad7) || EvKeyboard.IsJustPressed(Keys.NumPad4)) {
                field_value = !field_value;
            }
            a_field_info.SetValue(an_object, field_value);
        }

        private static void UpdateCurrentFieldEffectVector4Value(EffectParameter effect_parameter) {
            Vector4 field_value = effect_parameter.GetValueVector4();
            // Step comes from the vector's length, e.g. (3, 4, 0, 0) has length 5 and step 0.1.
            // NumPad 7/4, 8/5 and 9/6 move X, Y and Z, and Add/Subtract move W.
            ComputeCurrentStep(field_value.Length());
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value.X += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value.X -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.NumPad8)) {
                field_value.Y += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad5)) {
                field_value.Y -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.NumPad9)) {
                field_value.Z += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad6)) {
                field_value.Z -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.Add)) {
                field_value.W += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.Subtract)) {
                field_value.W -= m_step_value;
            }
            effect_parameter.SetValue(field_value);
        }
        
        private static void UpdateCurrentFieldEffectVector3Value(EffectParameter effect_parameter) {
            Vector3 field_value = effect_parameter.GetValueVector3();
            // Same length-based step and key pairs as the four-component editor, without W.
            ComputeCurrentStep(field_value.Length());
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value.X += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value.X -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.NumPad8)) {
                field_value.Y += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad5)) {
                field_value.Y -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.NumPad9)) {
                field_value.Z += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad6)) {
                field_value.Z -= m_step_value;
            }
            effect_parameter.SetValue(field_value);
        }

        private static void UpdateCurrentFieldEffectVector2Value(EffectParameter effect_parameter) {
            Vector2 field_value = effect_parameter.GetValueVector2();
            ComputeCurrentStep(field_value.Length());
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value.X += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value.X -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.NumPad8)) {
                field_value.Y += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad5)) {
                field_value.Y -= m_step_value;
            }
            effect_parameter.SetValue(field_value);
        }

        private static void UpdateCurrentFieldEffectFloatValue(EffectParameter effect_parameter) {
            float field_value = effect_parameter.GetValueSingle();
            ComputeCurrentStep(field_value);
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value -= m_step_value;
            }
            // The parameter is written back on every call, whether or not a key changed it.
            effect_parameter.SetValue(field_value);
        }

        private static void UpdateCurrentFieldTimeSpanValue(object an_object, FieldInfo a_field_info) {
            TimeSpan field_value = (TimeSpan)a_field_info.GetValue(an_object);
            // Step is derived from the total seconds and applied as that many seconds, so a 2.5 s
            // span steps by 0.1 s.
            ComputeCurrentStep((float)field_value.TotalSeconds);
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value += TimeSpan.FromSeconds(m_step_value);
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value -= TimeSpan.FromSeconds(m_step_value);
            }
            a_field_info.SetValue(an_object, field_value);
        }

        private static void UpdateCurrentFieldIntValue(object an_object, FieldInfo a_field_info) {
            int field_value = (int)a_field_info.GetValue(an_object);
            ComputeCurrentStep(field_value);
            // Whole numbers cannot take a fractional step, so the shared step is raised to at
            // least 1: 5 computes 0.1 and is lifted to 1, while 250 steps by 10. The raised value
            // is written back to m_step_value.
            m_step_value = MathHelper.Max(1, m_step_value);
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value += (int)m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value -= (int)m_step_value;
            }
            a_field_info.SetValue(an_object, field_value);
        }

        private static void UpdateCurrentFieldFloatValue(object an_object, FieldInfo a_field_info) {
            float field_value = (float)a_field_info.GetValue(an_object);
            // Step from the value itself: 0.25 steps by 0.1, 42 by 1.
            ComputeCurrentStep(field_value);
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value -= m_step_value;
            }
            a_field_info.SetValue(an_object, field_value);
        }

        private static void UpdateCurrentFieldVector3Value(object an_object, FieldInfo a_field_info) {
            Vector3 field_value = (Vector3)a_field_info.GetValue(an_object);
            // Uses the same length-based step and key pairs as the Vector3 shader editor.
            ComputeCurrentStep(field_value.Length());
            if (EvKeyboard.IsJustReleased(Keys.NumPad7)) {
                field_value.X += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad4)) {
                field_value.X -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.NumPad8)) {
                field_value.Y += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad5)) {
                field_value.Y -= m_step_value;
            }
            if (EvKeyboard.IsJustReleased(Keys.NumPad9)) {
                field_value.Z += m_step_value;
            } else if (EvKeyboard.IsJustReleased(Keys.NumPad6)) {
                field_value.Z -= m_step_value;
            }
            a_field_info.SetValue(an_object, field_value);
        }

        /// <summary>
        /// Up is clamped at 0 here while Down is unbounded until the next ParseFields clamps it to
        /// the last line. Both mark the selection changed, so the next edit recomputes the step.
        /// </summary>
        public static void UpdateInput() {
            if (EvKeyboard.IsJustReleased(Keys.Up)) {
                m_current_selection--;
                m_current_selection_has_changed = true;
                m_current_selection = (int)MathHelper.Max(0, m_current_selection);
            } else if (EvKeyboard.IsJustReleased(Keys.Down)) {
                m_current_selection++;
                m_current_selection_has_changed = true;
            }

            // Multiply and Divide rescale the current step tenfold; the change lasts until the
            // selection moves and the step is recomputed.
            if (EvKeyboard.IsJustReleased(Keys.Multiply)) {
                m_step_value *= 10f;
            } else if (EvKeyboard.IsJustReleased(Keys.Divide)) {
                m_step_value *= .1f;
            }

            // Decimal shows or hides the panel; while hidden, ParseFields skips the walk and no
            // edits happen.
            if (EvKeyboard.IsJustReleased(Keys.Decimal)) {
                m_parse_settings = !m_parse_settings;
            }
        }
        #endregion
    }
}
