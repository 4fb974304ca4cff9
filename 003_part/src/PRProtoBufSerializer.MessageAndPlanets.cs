using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed partial class PRProtoBufSerializer : ProtoBuf.Meta.TypeModel
{
	private static VMessage Read(VMessage instance, ProtoBuf.ProtoReader reader)
	{
		int num;
		while ((num = reader.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num != 4)
						{
							if (num != 5)
							{
								if (num != 7)
								{
									if (num != 8)
									{
										if (num != 9)
										{
											if (num != 10)
											{
												if (num != 11)
												{
													if (num != 12)
													{
														if (num != 13)
														{
															if (num != 14)
															{
																if (num != 15)
																{
																	if (num != 16)
																	{
																		if (num != 17)
																		{
																			if (num != 18)
																			{
																				if (num != 19)
																				{
																					if (num != 20)
																					{
																						if (num != 21)
																						{
																							if (num != 22)
																							{
																								if (num != 23)
																								{
																									if (num != 24)
																									{
																										if (num != 25)
																										{
																											if (num != 26)
																											{
																												if (num != 27)
																												{
																													if (num != 28)
																													{
																														if (num != 29)
																														{
																															if (num != 30)
																															{
																																if (num != 31)
																																{
																																	if (num != 32)
																																	{
																																		if (num != 33)
																																		{
																																			// Unknown field numbers are skipped rather than
																																			// rejected, so newer senders can add fields. Field 6
																																			// is not mapped here, so it is skipped as well.
																																			if (instance == null)
																																			{
																																				VMessage message = new VMessage();
																																				// Every creation path registers the new object with
																																				// the reader before any nested reads happen. This
																																				// keeps the reader's object tracking consistent
																																				// whichever field arrives first.
																																				ProtoBuf.ProtoReader.NoteObject(message, reader);
																																				instance = message;
																																			}
																																			reader.SkipField();
																																		}
																																		else
																																		{
																																			if (instance == null)
																																			{
																																				VMessage message2 = new VMessage();
																																				ProtoBuf.ProtoReader.NoteObject(message2, reader);
																																				instance = message2;
																																			}
																																			VMessage VMessage = instance;
																																			DriverRankings value = instance.DriverRankings;
																																			// Nested messages are read between StartSubItem and
																																			// EndSubItem. This limits the inner read to its
																																			// length prefix and checks that all of it was
																																			// consumed.
																																			ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																																			// The existing DriverRankings is passed in, so a
																																			// repeated field 33 merges into the current object
																																			// instead of replacing it.
																																			DriverRankings value2 = PRProtoBufSerializer.Read(value, reader);
																																			ProtoBuf.ProtoReader.EndSubItem(token, reader);
																																			// A null result leaves the property untouched. The
																																			// same pattern guards every reference-typed field
																																			// below.
																																			if (value2 != null)
																																			{
																																				VMessage.DriverRankings = value2;
																																			}
																																		}
																																	}
																																	else
																																	{
																																		if (instance == null)
																																		{
																																			VMessage message3 = new VMessage();
																																			ProtoBuf.ProtoReader.NoteObject(message3, reader);
																																			instance = message3;
																																		}
																																		instance.DriverPoints = reader.ReadSingle();
																																	}
																																}
																																else
																																{
																																	if (instance == null)
																																	{
																																		VMessage message4 = new VMessage();
																																		ProtoBuf.ProtoReader.NoteObject(message4, reader);
																																		instance = message4;
																																	}
																																	VMessage VMessage2 = instance;
																																	// A string that reads as null never overwrites a
																																	// value that is already set.
																																	string text = reader.ReadString();
																																	if (text != null)
																																	{
																																		VMessage2.Platform = text;
																																	}
																																}
																															}
																															else
																															{
																																if (instance == null)
																																{
																																	VMessage message5 = new VMessage();
																																	ProtoBuf.ProtoReader.NoteObject(message5, reader);
																																	instance = message5;
																																}
																																VMessage VMessage3 = instance;
																																List<PlanetParameters> value3 = VMessage3.PlanetParameters;
																																List<PlanetParameters> y = value3;
																																if (value3 == null)
																																{
																																	value3 = new List<PlanetParameters>();
																																}
																																// The loop keeps reading while the next header has
																																// the same field number. Consecutive repeated
																																// entries are therefore consumed in one pass, and
																																// entries that appear later with other fields in
																																// between start a new pass that adds to the same
																																// list.
																																int fieldNumber = reader.FieldNumber;
																																do
																																{
																																	List<PlanetParameters> value4 = value3;
																																	ProtoBuf.SubItemToken token2 = ProtoBuf.ProtoReader.StartSubItem(reader);
																																	// Each list element is read into a fresh object
																																	// (null instance) rather than merged into an
																																	// existing one.
																																	PlanetParameters value5 = PRProtoBufSerializer.Read((PlanetParameters)null, reader);
																																	ProtoBuf.ProtoReader.EndSubItem(token2, reader);
																																	value4.Add(value5);
																																}
																																while (reader.TryReadFieldHeader(fieldNumber));
																																// The list is assigned back only when it was newly
																																// created here. An existing list was filled in
																																// place, so it needs no setter call.
																																List<PlanetParameters> list = (y != value3) ? value3 : null;
																																if (list != null)
																																{
																																	VMessage3.PlanetParameters = list;
																																}
																															}
																														}
																														else
																														{
																															if (instance == null)
																															{
																																VMessage message6 = new VMessage();
																																ProtoBuf.ProtoReader.NoteObject(message6, reader);
																																instance = message6;
																															}
																															VMessage VMessage4 = instance;
																															ScoringParameters value6 = instance.ScoringParameters;
																															ProtoBuf.SubItemToken token3 = ProtoBuf.ProtoReader.StartSubItem(reader);
																															ScoringParameters value7 = PRProtoBufSerializer.Read(value6, reader);
																															ProtoBuf.ProtoReader.EndSubItem(token3, reader);
																															if (value7 != null)
																															{
																																VMessage4.ScoringParameters = value7;
																															}
																														}
																													}
																													else
																													{
																														if (instance == null)
																														{
																															VMessage message7 = new VMessage();
																															ProtoBuf.ProtoReader.NoteObject(message7, reader);
																															instance = message7;
																														}
																														instance.PlayerSession = reader.ReadInt64();
																													}
																												}
																												else
																												{
																													if (instance == null)
																													{
																														VMessage message8 = new VMessage();
																														ProtoBuf.ProtoReader.NoteObject(message8, reader);
																														instance = message8;
																													}
																													instance.ChallengeLength = reader.ReadUInt32();
																												}
																											}
																											else
																											{
																												if (instance == null)
																												{
																													VMessage message9 = new VMessage();
																													ProtoBuf.ProtoReader.NoteObject(message9, reader);
																													instance = message9;
																												}
																												instance.Difficulty = reader.ReadInt32();
																											}
																										}
																										else
																										{
																											if (instance == null)
																											{
																												VMessage message10 = new VMessage();
																												ProtoBuf.ProtoReader.NoteObject(message10, reader);
																												instance = message10;
																											}
																											instance.Filter = reader.ReadUInt32();
																										}
																									}
																									else
																									{
																										if (instance == null)
																										{
																											VMessage message11 = new VMessage();
																											ProtoBuf.ProtoReader.NoteObject(message11, reader);
																											instance = message11;
																										}
																										VMessage VMessage5 = instance;
																										List<CareerData> value8 = VMessage5.CareerList;
																										List<CareerData> z = value8;
																										if (value8 == null)
																										{
																											value8 = new List<CareerData>();
																										}
																										int fieldNumber2 = reader.FieldNumber;
																										do
																										{
																											List<CareerData> value9 = value8;
																											ProtoBuf.SubItemToken token4 = ProtoBuf.ProtoReader.StartSubItem(reader);
																											CareerData value10 = PRProtoBufSerializer.Read((CareerData)null, reader);
																											ProtoBuf.ProtoReader.EndSubItem(token4, reader);
																											value9.Add(value10);
																										}
																										while (reader.TryReadFieldHeader(fieldNumber2));
																										List<CareerData> list2 = (z != value8) ? value8 : null;
																										if (list2 != null)
																										{
																											VMessage5.CareerList = list2;
																										}
																									}
																								}
																								else
																								{
																									if (instance == null)
																									{
																										VMessage message12 = new VMessage();
																										ProtoBuf.ProtoReader.NoteObject(message12, reader);
																										instance = message12;
																									}
																									VMessage VMessage6 = instance;
																									List<string> value11 = VMessage6.GenericIds;
																									List<string> y2 = value11;
																									if (value11 == null)
																									{
																										value11 = new List<string>();
																									}
																									int fieldNumber3 = reader.FieldNumber;
																									do
																									{
																										value11.Add(reader.ReadString());
																									}
																									while (reader.TryReadFieldHeader(fieldNumber3));
																									List<string> list3 = (y2 != value11) ? value11 : null;
																									if (list3 != null)
																									{
																										VMessage6.GenericIds = list3;
																									}
																								}
																							}
																							else
																							{
																								if (instance == null)
																								{
																									VMessage message13 = new VMessage();
																									ProtoBuf.ProtoReader.NoteObject(message13, reader);
																									instance = message13;
																								}
																								instance.Ranking = reader.ReadInt32();
																							}
																						}
																						else
																						{
																							if (instance == null)
																							{
																								VMessage message14 = new VMessage();
																								ProtoBuf.ProtoReader.NoteObject(message14, reader);
																								instance = message14;
																							}
																							VMessage VMessage7 = instance;
																							string text2 = reader.ReadString();
																							if (text2 != null)
																							{
																								VMessage7.TournamentId = text2;
																							}
																						}
																					}
																					else
																					{
																						if (instance == null)
																						{
																							VMessage message15 = new VMessage();
																							ProtoBuf.ProtoReader.NoteObject(message15, reader);
																							instance = message15;
																						}
																						VMessage VMessage8 = instance;
																						List<TournamentData> value12 = VMessage8.TournamentData;
																						List<TournamentData> y3 = value12;
																						if (value12 == null)
																						{
																							value12 = new List<TournamentData>();
																						}
																						int fieldNumber4 = reader.FieldNumber;
																						do
																						{
																							List<TournamentData> value13 = value12;
																							ProtoBuf.SubItemToken token5 = ProtoBuf.ProtoReader.StartSubItem(reader);
																							TournamentData value14 = PRProtoBufSerializer.Read((TournamentData)null, reader);
																							ProtoBuf.ProtoReader.EndSubItem(token5, reader);
																							value13.Add(value14);
																						}
																						while (reader.TryReadFieldHeader(fieldNumber4));
																						List<TournamentData> list4 = (y3 != value12) ? value12 : null;
																						if (list4 != null)
																						{
																							VMessage8.TournamentData = list4;
																						}
																					}
																				}
																				else
																				{
																					if (instance == null)
																					{
																						VMessage message16 = new VMessage();
																						ProtoBuf.ProtoReader.NoteObject(message16, reader);
																						instance = message16;
																					}
																					VMessage VMessage9 = instance;
																					List<string> value15 = VMessage9.RaceDataIds;
																					List<string> y4 = value15;
																					if (value15 == null)
																					{
																						value15 = new List<string>();
																					}
																					int fieldNumber5 = reader.FieldNumber;
																					do
																					{
																						value15.Add(reader.ReadString());
																					}
																					while (reader.TryReadFieldHeader(fieldNumber5));
																					List<string> list5 = (y4 != value15) ? value15 : null;
																					if (list5 != null)
																					{
																						VMessage9.RaceDataIds = list5;
																					}
																				}
																			}
																			else
																			{
																				if (instance == null)
																				{
																					VMessage message17 = new VMessage();
																					ProtoBuf.ProtoReader.NoteObject(message17, reader);
																					instance = message17;
																				}
																				VMessage VMessage10 = instance;
																				string text3 = reader.ReadString();
																				if (text3 != null)
																				{
																					VMessage10.GeoIpFlag = text3;
																				}
																			}
																		}
																		else
																		{
																			if (instance == null)
																			{
																				VMessage message18 = new VMessage();
																				ProtoBuf.ProtoReader.NoteObject(message18, reader);
																				instance = message18;
																			}
																			VMessage VMessage11 = instance;
																			BestRaceTimesItem value16 = instance.RaceRecord;
																			ProtoBuf.SubItemToken token6 = ProtoBuf.ProtoReader.StartSubItem(reader);
																			BestRaceTimesItem value17 = PRProtoBufSerializer.Read(value16, reader);
																			ProtoBuf.ProtoReader.EndSubItem(token6, reader);
																			if (value17 != null)
																			{
																				VMessage11.RaceRecord = value17;
																			}
																		}
																	}
																	else
																	{
																		if (instance == null)
																		{
																			VMessage message19 = new VMessage();
																			ProtoBuf.ProtoReader.NoteObject(message19, reader);
																			instance = message19;
																		}
																		instance.SkillRating = reader.ReadSingle();
																	}
																}
																else
																{
																	if (instance == null)
																	{
																		VMessage message20 = new VMessage();
																		ProtoBuf.ProtoReader.NoteObject(message20, reader);
																		instance = message20;
																	}
																	instance.PersonalBest = reader.ReadSingle();
																}
															}
															else
															{
																if (instance == null)
																{
																	VMessage message21 = new VMessage();
																	ProtoBuf.ProtoReader.NoteObject(message21, reader);
																	instance = message21;
																}
																VMessage VMessage12 = instance;
																CareerData value18 = instance.CareerData;
																ProtoBuf.SubItemToken token7 = ProtoBuf.ProtoReader.StartSubItem(reader);
																CareerData value19 = PRProtoBufSerializer.Read(value18, reader);
																ProtoBuf.ProtoReader.EndSubItem(token7, reader);
																if (value19 != null)
																{
																	VMessage12.CareerData = value19;
																}
															}
														}
														else
														{
															if (instance == null)
															{
																VMessage message22 = new VMessage();
																ProtoBuf.ProtoReader.NoteObject(message22, reader);
																instance = message22;
															}
															VMessage VMessage13 = instance;
															SkillRankings value20 = instance.SkillRankings;
															ProtoBuf.SubItemToken token8 = ProtoBuf.ProtoReader.StartSubItem(reader);
															SkillRankings value21 = PRProtoBufSerializer.Read(value20, reader);
															ProtoBuf.ProtoReader.EndSubItem(token8, reader);
															if (value21 != null)
															{
																VMessage13.SkillRankings = value21;
															}
														}
													}
													else
													{
														if (instance == null)
														{
															VMessage message23 = new VMessage();
															ProtoBuf.ProtoReader.NoteObject(message23, reader);
															instance = message23;
														}
														VMessage VMessage14 = instance;
														BestRaceTimes value22 = instance.BestRaceTimes;
														ProtoBuf.SubItemToken token9 = ProtoBuf.ProtoReader.StartSubItem(reader);
														BestRaceTimes value23 = PRProtoBufSerializer.Read(value22, reader);
														ProtoBuf.ProtoReader.EndSubItem(token9, reader);
														if (value23 != null)
														{
															VMessage14.BestRaceTimes = value23;
														}
													}
												}
												else
												{
													if (instance == null)
													{
														VMessage message24 = new VMessage();
														ProtoBuf.ProtoReader.NoteObject(message24, reader);
														instance = message24;
													}
													VMessage VMessage15 = instance;
													List<RaceData> value24 = VMessage15.RaceData;
													List<RaceData> y5 = value24;
													if (value24 == null)
													{
														value24 = new List<RaceData>();
													}
													int fieldNumber6 = reader.FieldNumber;
													do
													{
														List<RaceData> value25 = value24;
														ProtoBuf.SubItemToken token10 = ProtoBuf.ProtoReader.StartSubItem(reader);
														RaceData value26 = PRProtoBufSerializer.Read((RaceData)null, reader);
														ProtoBuf.ProtoReader.EndSubItem(token10, reader);
														value25.Add(value26);
													}
													while (reader.TryReadFieldHeader(fieldNumber6));
													List<RaceData> list6 = (y5 != value24) ? value24 : null;
													if (list6 != null)
													{
														VMessage15.RaceData = list6;
													}
												}
											}
											else
											{
												if (instance == null)
												{
													VMessage message25 = new VMessage();
													ProtoBuf.ProtoReader.NoteObject(message25, reader);
													instance = message25;
												}
												VMessage VMessage16 = instance;
												string text4 = reader.ReadString();
												if (text4 != null)
												{
													VMessage16.RaceId = text4;
												}
											}
										}
										else
										{
											if (instance == null)
											{
												VMessage message26 = new VMessage();
												ProtoBuf.ProtoReader.NoteObject(message26, reader);
												instance = message26;
											}
											VMessage VMessage17 = instance;
											string text5 = reader.ReadString();
											if (text5 != null)
											{
												VMessage17.CounterId = text5;
											}
										}
									}
									else
									{
										if (instance == null)
										{
											VMessage message27 = new VMessage();
											ProtoBuf.ProtoReader.NoteObject(message27, reader);
											instance = message27;
										}
										VMessage VMessage18 = instance;
										string text6 = reader.ReadString();
										if (text6 != null)
										{
											VMessage18.GlobalId = text6;
										}
									}
								}
								else
								{
									if (instance == null)
									{
										VMessage message28 = new VMessage();
										ProtoBuf.ProtoReader.NoteObject(message28, reader);
										instance = message28;
									}
									VMessage VMessage19 = instance;
									string text7 = reader.ReadString();
									if (text7 != null)
									{
										VMessage19.ClientId = text7;
									}
								}
							}
							else
							{
								if (instance == null)
								{
									VMessage message29 = new VMessage();
									ProtoBuf.ProtoReader.NoteObject(message29, reader);
									instance = message29;
								}
								VMessage VMessage20 = instance;
								// Packed and unpacked entries both append to any Version array
								// already on the instance, so merging a second message keeps the
								// old numbers first. For example, existing {1, 2} plus wire values
								// 3 and 4 gives {1, 2, 3, 4}.
								int[] value27 = VMessage20.Version;
								List<int> list7 = new List<int>();
								// A length-delimited wire type means the packed form, in which
								// every int sits inside one sub-item. Any other wire type means
								// one field header per value. Both forms must be accepted because
								// a sender may use either one.
								if (reader.WireType != ProtoBuf.WireType.String)
								{
									int fieldNumber7 = reader.FieldNumber;
									do
									{
										list7.Add(reader.ReadInt32());
									}
									while (reader.TryReadFieldHeader(fieldNumber7));
								}
								else
								{
									ProtoBuf.SubItemToken token11 = ProtoBuf.ProtoReader.StartSubItem(reader);
									while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, reader))
									{
										list7.Add(reader.ReadInt32());
									}
									ProtoBuf.ProtoReader.EndSubItem(token11, reader);
								}
								int num2;
								if (value27 == null)
								{
									num2 = 0;
								}
								else
								{
									num2 = value27.Length;
								}
								int num3 = num2;
								int[] array = new int[num3 + list7.Count];
								if (num3 != 0)
								{
									value27.CopyTo(array, 0);
								}
								list7.CopyTo(array, num3);
								int[] array2 = array;
								if (array != null)
								{
									VMessage20.Version = array2;
								}
							}
						}
						else
						{
							if (instance == null)
							{
								VMessage message30 = new VMessage();
								ProtoBuf.ProtoReader.NoteObject(message30, reader);
								instance = message30;
							}
							instance.Session = reader.ReadInt64();
						}
					}
					else
					{
						if (instance == null)
						{
							VMessage message31 = new VMessage();
							ProtoBuf.ProtoReader.NoteObject(message31, reader);
							instance = message31;
						}
						instance.MessageNumber = reader.ReadInt32();
					}
				}
				else
				{
					if (instance == null)
					{
						VMessage message32 = new VMessage();
						ProtoBuf.ProtoReader.NoteObject(message32, reader);
						instance = message32;
					}
					VMessage VMessage21 = instance;
					// Only wire values 0 through 5 map to ResponseCode members. Any other value
					// makes the reader throw an enum exception. The assignment after that call is
					// only reached if the call returns.
					int num4 = reader.ReadInt32();
					ResponseCode responseCode2;
					if (num4 != 0)
					{
						if (num4 != 1)
						{
							if (num4 != 2)
							{
								if (num4 != 3)
								{
									if (num4 != 4)
									{
										if (num4 != 5)
										{
											reader.ThrowEnumException(typeof(ResponseCode), num4);
										}
										responseCode2 = ResponseCode.OK_HANDSHAKE;
									}
									else
									{
										responseCode2 = ResponseCode.NEW_VERSION_AVAILABLE;
									}
								}
								else
								{
									responseCode2 = ResponseCode.GO_OFFLINE_BUSY;
								}
							}
							else
							{
								responseCode2 = ResponseCode.GO_OFFLINE_OLD_CLIENT;
							}
						}
						else
						{
							responseCode2 = ResponseCode.OK;
						}
					}
					else
					{
						responseCode2 = ResponseCode.ERROR;
					}
					VMessage21.ResponseCode = responseCode2;
				}
			}
			else
			{
				if (instance == null)
				{
					VMessage message33 = new VMessage();
					ProtoBuf.ProtoReader.NoteObject(message33, reader);
					instance = message33;
				}
				instance.MessageType = reader.ReadUInt32();
			}
		}
		// An input with no known fields still produces a non-null, default-initialised VMessage.
		if (instance == null)
		{
			VMessage message34 = new VMessage();
			ProtoBuf.ProtoReader.NoteObject(message34, reader);
			instance = message34;
		}
		return instance;
	}

	/// <summary>
	/// Only the exact PlanetParameters type is written. Subclasses are rejected, because this
	/// serializer has no field layout for them.
	/// </summary>
	private static void Write(PlanetParameters instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(PlanetParameters))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlanetParameters), instance.GetType());
		}
		string text = instance.Id;
		// Null strings are left off the wire entirely. On read, a missing field leaves the
		// property at whatever value the instance already had.
		if (text != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text, writer);
		}
		string text2 = instance.Name;
		if (text2 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text2, writer);
		}
		string text3 = instance.ResourceUrl;
		if (text3 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text3, writer);
		}
		List<TrackParameters> tracks = instance.Tracks;
		if (tracks != null)
		{
			List<TrackParameters>.Enumerator enumerator = tracks.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					TrackParameters val = enumerator.Current;
					// Each track is written as its own length-prefixed field 4 entry. That is the
					// unpacked repeated form that the PlanetParameters reader expects.
					ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
					PRProtoBufSerializer.Write(val, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}
	}

	/// <summary>
	/// This mirrors the Write method. Fields 1 to 3 are strings and field 4 holds repeated tracks;
	/// any other field is skipped.
	/// </summary>
	private static PlanetParameters Read(PlanetParameters instance, ProtoBuf.ProtoReader reader)
	{
		int num;
		while ((num = reader.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num != 4)
						{
							if (instance == null)
							{
								PlanetParameters obj = new PlanetParameters();
								ProtoBuf.ProtoReader.NoteObject(obj, reader);
								instance = obj;
							}
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								PlanetParameters obj2 = new PlanetParameters();
								ProtoBuf.ProtoReader.NoteObject(obj2, reader);
								instance = obj2;
							}
							PlanetParameters obj3 = instance;
							List<TrackParameters> list = obj3.Tracks;
							List<TrackParameters> list2 = list;
							if (list == null)
							{
								list = new List<TrackParameters>();
							}
							int num2 = reader.FieldNumber;
							do
							{
								List<TrackParameters> obj4 = list;
								ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
								TrackParameters value = PRProtoBufSerializer.Read((TrackParameters)null, reader);
								ProtoBuf.ProtoReader.EndSubItem(token, reader);
								obj4.Add(value);
							}
							while (reader.TryReadFieldHeader(num2));
							// The new list is stored only when the instance had no Tracks list
							// before. Otherwise the tracks were appended in place.
							List<TrackParameters> list3 = (list2 != list) ? list : null;
							if (list3 != null)
							{
								obj3.Tracks = list3;
							}
						}
					}
					else
					{
						if (instance == null)
						{
							PlanetParameters obj5 = new PlanetParameters();
							ProtoBuf.ProtoReader.NoteObject(obj5, reader);
							instance = obj5;
						}
						PlanetParameters obj6 = instance;
						string text = reader.ReadString();
						if (text != null)
						{
							obj6.ResourceUrl = text;
						}
					}
				}
				else
				{
					if (instance == null)
					{
						PlanetParameters obj7 = new PlanetParameters();
						ProtoBuf.ProtoReader.NoteObject(obj7, reader);
						instance = obj7;
					}
					PlanetParameters obj8 = instance;
					string text2 = reader.ReadString();
					if (text2 != null)
					{
						obj8.Name = text2;
					}
				}
			}
			else
			{
				if (instance == null)
				{
					PlanetParameters obj9 = new PlanetParameters();
					ProtoBuf.ProtoReader.NoteObject(obj9, reader);
					instance = obj9;
				}
				PlanetParameters obj10 = instance;
				string text3 = reader.ReadString();
				if (text3 != null)
				{
					obj10.Id = text3;
				}
			}
		}
		if (instance == null)
		{
			PlanetParameters obj11 = new PlanetParameters();
			ProtoBuf.ProtoReader.NoteObject(obj11, reader);
			instance = obj11;
		}
		return instance;
	}

	private static void Write(TrackParameters instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(TrackParameters))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(TrackParameters), instance.GetType());
		}
		string text = instance.Id;
		if (text != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text, writer);
		}
		string text2 = instance.Name;
		if (text2 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text2, writer);
		}
		string text3 = instance.ResourceUrl;
		if (text3 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text3, writer);
		}
		// False is the default and is not written. A reader that never sees field 4 leaves
		// SupportMultiLap at its initial value.
		bool supportMultiLap = instance.SupportMultiLap;
		if (supportMultiLap)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
			ProtoBuf.ProtoWriter.WriteBoolean(supportMultiLap, writer);
		}
	}

	private static TrackParameters Read(TrackParameters instance, ProtoBuf.ProtoReader reader)
	{
		int num;
		while ((num = reader.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num != 4)
						{
							if (instance == null)
							{
								TrackParameters obj = new TrackParameters();
								ProtoBuf.ProtoReader.NoteObject(obj, reader);
								instance = obj;
							}
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								TrackParameters obj2 = new TrackParameters();
								ProtoBuf.ProtoReader.NoteObject(obj2, reader);
								instance = obj2;
							}
							instance.SupportMultiLap = reader.ReadBoolean();
						}
					}
					else
					{
						if (instance == null)
						{
							TrackParameters obj3 = new TrackParameters();
							ProtoBuf.ProtoReader.NoteObject(obj3, reader);
							instance = obj3;
						}
						TrackParameters obj4 = instance;
						string text = reader.ReadString();
						if (text != null)
						{
							obj4.ResourceUrl = text;
						}
					}
				}
				else
				{
					if (instance == null)
					{
						TrackParameters obj5 = new TrackParameters();
						ProtoBuf.ProtoReader.NoteObject(obj5, reader);
						instance = obj5;
					}
					TrackParameters obj6 = instance;
					string text2 = reader.ReadString();
					if (text2 != null)
					{
						obj6.Name = text2;
					}
				}
			}
			else
			{
				if (instance == null)
				{
					TrackParameters obj7 = new TrackParameters();
					ProtoBuf.ProtoReader.NoteObject(obj7, reader);
					instance = obj7;
				}
				TrackParameters obj8 = instance;
				string text3 = reader.ReadString();
				if (text3 != null)
				{
					obj8.Id = text3;
				}
			}
		}
		if (instance == null)
		{
			TrackParameters obj9 = new TrackParameters();
			ProtoBuf.ProtoReader.NoteObject(obj9, reader);
			instance = obj9;
		}
		return instance;
	}

	private static void Write(Lap instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(Lap))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Lap), instance.GetType());
		}
		float time = instance.Time;
		// A zero Time is left out as the default. On read, an absent field 1 therefore leaves any
		// existing Time unchanged instead of resetting it to 0.
		if (time != 0f)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, writer);
			ProtoBuf.ProtoWriter.WriteSingle(time, writer);
		}
		List<float> checkpointTimes = instance.CheckpointTimes;
		if (checkpointTimes != null)
		{
			List<float>.Enumerator enumerator = checkpointTimes.GetEnumerator();
			try
			{
				// Checkpoint times are written unpacked, one Fixed32 header per float. The reader
				// also accepts the packed form.
				while (enumerator.MoveNext())
				{
					float value = enumerator.Current;
					ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
					ProtoBuf.ProtoWriter.WriteSingle(value, writer);
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}
	}

	/// <summary>
	/// Field 2 may arrive either packed or as repeated headers. In both cases the values are
	/// appended to an existing CheckpointTimes list.
	/// </summary>
	private static Lap Read(Lap instance, ProtoBuf.ProtoReader reader)
	{
		int num;
		while ((num = reader.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (num != 2)
				{
					if (instance == null)
					{
						Lap obj = new Lap();
						ProtoBuf.ProtoReader.NoteObject(obj, reader);
						instance = obj;
					}
					reader.SkipField();
				}
				else
				{
					if (instance == null)
					{
						Lap obj2 = new Lap();
						ProtoBuf.ProtoReader.NoteObject(obj2, reader);
						instance = obj2;
					}
					Lap obj3 = instance;
					List<float> list = obj3.CheckpointTimes;
					List<float> list2 = list;
					if (list == null)
					{
						list = new List<float>();
					}
					if (reader.WireType != ProtoBuf.WireType.String)
					{
						int num2 = reader.FieldNumber;
						do
						{
							list.Add(reader.ReadSingle());
						}
						while (reader.TryReadFieldHeader(num2));
					}
					else
					{
						ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
						// Packed floats are read for as long as the sub-item still has data left,
						// four bytes per value.
						while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Fixed32, reader))
						{
							list.Add(reader.ReadSingle());
						}
						ProtoBuf.ProtoReader.EndSubItem(token, reader);
					}
					List<float> list3 = (list2 != list) ? list : null;
					if (list3 != null)
					{
						obj3.CheckpointTimes = list3;
					}
				}
			}
			else
			{
				if (instance == null)
				{
					Lap obj4 = new Lap();
					ProtoBuf.ProtoReader.NoteObject(obj4, reader);
					instance = obj4;
				}
				instance.Time = reader.ReadSingle();
			}
		}
		if (instance == null)
		{
			Lap obj5 = new Lap();
			ProtoBuf.ProtoReader.NoteObject(obj5, reader);
			instance = obj5;
		}
		return instance;
	}

	private static void Write(Data_Quaternion instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(Data_Quaternion))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data_Quaternion), instance.GetType());
		}
		// Unlike Lap.Time, quaternion components are always written, zero included, so all four
		// fields are present on the wire.
		float x = instance.X;
		ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(x, writer);
		float y = instance.Y;
		ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(y, writer);
		float z = instance.Z;
		ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(z, writer);
		float w = instance.W;
		ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(w, writer);
	}

	/// <summary>
	/// Components that are missing from the input keep the instance's current values. A newly
	/// created object keeps its default values.
	/// </summary>
	private static Data_Quaternion Read(Data_Quaternion instance, ProtoBuf.ProtoReader reader)
	{
		int num;
		while ((num = reader.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num != 4)
						{
							if (instance == null)
							{
								Data_Quaternion obj = new Data_Quaternion();
								ProtoBuf.ProtoReader.NoteObject(obj, reader);
								instance = obj;
							}
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								Data_Quaternion obj2 = new Data_Quaternion();
								ProtoBuf.ProtoReader.NoteObject(obj2, reader);
								instance = obj2;
							}
							instance.W = reader.ReadSingle();
						}
					}
					else
					{
						if (instance == null)
						{
							Data_Quaternion obj3 = new Data_Quaternion();
							ProtoBuf.ProtoReader.NoteObject(obj3, reader);
							instance = obj3;
						}
						instance.Z = reader.ReadSingle();
					}
				}
				else
				{
					if (instance == null)
					{
						Data_Quaternion obj4 = new Data_Quaternion();
						ProtoBuf.ProtoReader.NoteObject(obj4, reader);
						instance = obj4;
					}
					instance.Y = reader.ReadSingle();
				}
			}
			else
			{
				if (instance == null)
				{
					Data_Quaternion obj5 = new Data_Quaternion();
					ProtoBuf.ProtoReader.NoteObject(obj5, reader);
					instance = obj5;
				}
				instance.X = reader.ReadSingle();
			}
		}
		if (instance == null)
		{
			Data_Quaternion obj6 = new Data_Quaternion();
			ProtoBuf.ProtoReader.NoteObject(obj6, reader);
			instance = obj6;
		}
		return instance;
	}

	private static void Write(Data_Vector3 instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(Data_Vector3))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data_Vector3), instance.GetType());
		}
		// All three components are written unconditionally, each as a fixed 4-byte float, so the
		// size stays the same whatever the values are.
		float x = instance.X;
		ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(x, writer);
		float y = instance.Y;
		ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(y, writer);
		float z = instance.Z;
		ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(z, writer);
	}
}
